/*
 * Pages through 20 help pages, wrapping at both ends, loading each page's text and its page-number
 * sprite.
 */
using UnityEngine;

public class HelpMenu : MonoBehaviour
{
	[SerializeField] private AutoTextSetter AutoTextHelpMenu;
	[SerializeField] private tk2dSprite nowPageNum;
	private int mNowPage;
	private const int	PageMax = 20;

	void	Awake()
	{
		mNowPage = 0;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void	OpenHelpMenu()
	{
		mNowPage = 0;
		HelpAddPage(0);
	}

	public void	HelpAddPage(int add)
	{
		mNowPage += add;

		if (mNowPage >= PageMax)
		{
			mNowPage = 0;
		}
		else if (mNowPage < 0)
		{
			mNowPage = PageMax - 1;
		}
		AutoTextHelpMenu.LoadText(mNowPage);
		// Sprite names are 1-based and unpadded: index 0 shows help_page_1, and index 19 shows
		// help_page_20.
		nowPageNum.spriteId = nowPageNum.GetSpriteIdByName("help_page_" + (mNowPage + 1));
	}

	public void	HelpBeforPage()
	{
		HelpAddPage(-1);
	}

	public void	HelpNextPage()
	{
		HelpAddPage(1);
	}
}
