/*
 * A ScriptableObject base whose Init does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class BaseExcelData : ScriptableObject
{
    public virtual void Init()
    {

    }
}
