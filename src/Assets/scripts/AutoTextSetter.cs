/*
 * Fills a tk2dTextMesh, or failing that a UI Text on the same object, with the contents of a
 * TextAsset from Resources. The path is Text/, then a language folder, then the configured file
 * name. Awake loads page 0. NextPage and PrevPage move mCurrentPage, wrapping or clamping
 * according to isLoop, and reload the numbered file for the new page.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoTextSetter : MonoBehaviour {

    const string RootPath = "Text/";

    tk2dTextMesh mTextMesh;
    Text mText;

    [SerializeField]
    string textFileName;
    [SerializeField]
    int pageNum;

    int mCurrentPage;
    [SerializeField]
    bool isLoop;


    // 外部テキストファイルの内容を文字列で取得  
    public static string GetText(string path) {
        // When nothing is found at the path, it logs the path and returns null, and the caller
        // then assigns that null as the displayed text.
        TextAsset textAsset = Resources.Load(path) as TextAsset;

        if (textAsset == null) {
            Debug.LogError("Missing:" + path);
            return null;
        }

        return (textAsset.text);
    }


    void Awake() {

        //テキスト
        mTextMesh = this.gameObject.GetComponent<tk2dTextMesh>();
        if (!mTextMesh) {
            mText = this.gameObject.GetComponent<Text>();
        }
        

        LoadText(0);

    }

    void Start() {
        
    }
    


    //表示ページ送り
    public void NextPage() {
        // Example with pageNum 3: from page 2, NextPage goes to 0 when isLoop is set and otherwise
        // stays on 2.
        mCurrentPage++;
        if (mCurrentPage >= pageNum) {
            if (isLoop) {
                mCurrentPage = 0;
            } else {
                mCurrentPage = pageNum - 1;
            }
        }

        LoadText(mCurrentPage);
    }

    //表示ページを戻す
    public void PrevPage() {

        // Example with pageNum 3: from page 0, PrevPage goes to 2 when isLoop is set and otherwise
        // stays on 0.
        mCurrentPage--;
        if (mCurrentPage < 0) {
            if (isLoop) {
                mCurrentPage = pageNum - 1;
            } else {
                mCurrentPage = 0;
            }
        }

        LoadText(mCurrentPage);

    }

    //指定したページのテキストをロード
    public void LoadText(int page) {
        // Returns without loading when neither text component was found in Awake or no file name
        // is set.
        if ((mText == null && mTextMesh == null) || textFileName == null) {
            return;
        }

        // A Japanese system language reads from the jp/ folder; every other language reads from
        // en/.
        string LanguageType = "en/";
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            LanguageType = "jp/";
        }
        string filePath = RootPath + LanguageType + textFileName;
        // The page suffix is added only when there is more than one page. For example, "intro"
        // with pageNum 3 and page 1 in English loads "Text/en/intro_1", while pageNum 1 loads
        // "Text/en/intro".
        if (pageNum > 1) {
            filePath = filePath + "_" + page.ToString();
        }
        if (mTextMesh) {
            mTextMesh.text = GetText(filePath);
        } else {
            mText.text = GetText(filePath);
        }
    }
    //現在のページ
    public int CurrentPage {
        get {
            return mCurrentPage;
        }
    }
    //ページ数
    public int PageNum {
        get {
            return pageNum;
        }
    }
    //最後のページか？
    public bool IsLasPage {
        get {
            // With pageNum 1 this is true on page 0.
            return mCurrentPage == pageNum - 1;
        }
    }
}
