/*
 * Drives the chapter transition screen. Start builds the summary panel, hides it, and then starts
 * the title sequence, in which a white cover fades in. On game start, the chapter title fades in,
 * holds for two seconds, fades out, and then the scene changes. Otherwise the summary is revealed
 * behind a fade, and the next button leads either into the title sequence or back to
 * GameStartScene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class tramiScene : MonoBehaviour 
{
	public const string NAME = "tramiScene";
	const int SHOW_TIME = 1;

	Image titleImg;
	Image whiteImg;
	GameObject sharePanelGO;
	Button nextBtn;
	GameObject nextBtnGo;
    Text mesgTxt;
	GameObject shareFadeBgGo;
	string tipStr = "<b>恭喜！您经过<color=red>*次</color>翻滚和<color=red>@次</color>失败，终于征服了本关！请再接再厉，继续迎接挑战吧！</b>";
	string endStr = "<b>恭喜！通过不懈的坚持和尝试，最终您经过<color=red>*次</color>翻滚和<color=red>@次</color>失败，达成了通关成就！！</b>";
	public static float getShowTime()
	{
		return SHOW_TIME;
	}
	void Start () 
	{
		// sharePanel must run first: GameObject.Find only locates active objects, and sharePanel
		// deactivates the panel and cover that shareFadeIn later uses.
		sharePanel ();
		tramiPanel ();
	}
	void sharePanel()
	{
		shareFadeBgGo = GameObject.Find ("shareFadeImg");
		sharePanelGO = GameObject.Find ("Panel");

		nextBtnGo = GameObject.Find ("nextBtn");
		nextBtn = nextBtnGo.GetComponent<Button> ();
		nextBtn.onClick.AddListener (gotoNext);


        int curChapter = GameDefine.getCurChapter();
		mesgTxt = GameObject.Find ("messageTxt").GetComponent<Text> ();

		string str;
		// Between chapters, the message uses the temporary step and fail counts; after the last
		// chapter it uses the totals from role data and shows the next chapter's image.
		if(GameDefine.isHasNextBigScene())
		{
			int curStep = GameDefine.getTempStep ();
			int curFail = GameDefine.getTempFail ();
			// In tipStr and endStr, * is replaced by the step count and @ by the fail count.
			str = tipStr.Replace ("*",curStep.ToString()).Replace("@",curFail.ToString());
		}
		else
		{
			curChapter++;
			int curStep = GameDefine.getRoleData("step");
			int curFail = GameDefine.getRoleData("fail_cnt");
			str = endStr.Replace ("*",curStep.ToString()).Replace("@",curFail.ToString());
		}	//总结！

		mesgTxt.text = str;
		Sprite sp = (Sprite)Resources.Load ("img/shareCon_" + curChapter, typeof(Sprite));
		Image img = GameObject.Find ("chapterImg").GetComponent<Image>();
		img.sprite = sp;

		sharePanelGO.SetActive (false);
		shareFadeBgGo.SetActive (false);

	}
	void tramiPanel()
	{
		GameObject titleGo = GameObject.Find ("titlePic");
		GameObject whiteGo = GameObject.Find ("bg");

		titleImg = titleGo.GetComponent<Image> ();
		whiteImg = whiteGo.GetComponent<Image> ();
		Color whiteColor = new Color (255, 255, 255, 0);
		whiteImg.color = whiteColor;
		whiteColor.a = 1;
		whiteImg.DOColor (whiteColor, 1);


		Sprite titleSP = (Sprite)Resources.Load ("img/chapter"+(GameDefine.getCurChapter ()+1)+"_title", typeof(Sprite));
		titleImg.sprite = titleSP;
		titleImg.color = new Color(titleImg.color.r,titleImg.color.g,titleImg.color.b,0);//预备淡入

        if (GameDefine.getIsGameStart()) //通关开始界面
        {
            // Invoke names its targets as strings, so renaming titleFadeIn, titleFadeOut or
            // shareFadeOut breaks these calls without a compile error.
            Invoke("titleFadeIn", 1.0f);
        }
        else //通关总结界面
        {
            shareFadeIn();
            Invoke("shareFadeOut", 1.0f);
        }


	}
	void titleFadeIn()
	{
		// Title timing is a 1 s fade in, a 2 s hold, a 1 s fade out, and then a 1 s cover fade
		// before the scene change.
		titleImg.DOColor (new Color (titleImg.color.r,titleImg.color.g,titleImg.color.b,1), 1).OnComplete(()=> {
			Invoke ("titleFadeOut", 2.0f);
		});
	}
	void titleFadeOut()
	{
		titleImg.DOColor (new Color (titleImg.color.r,titleImg.color.g,titleImg.color.b,0), 1).OnComplete(()=> {
			whiteImg.DOColor (new Color (255, 255, 255, 0), 1).OnComplete(()=> {
				ChangeSceneManager.inc.gotoScene(null);
			});
		});
	}
	void shareFadeOut()
	{
		sharePanelGO.SetActive (true);//将panel设置为false将会导致image的color返回(1,1,1,1)
		Image shareFadeBg = shareFadeBgGo.GetComponent<Image> ();
		Color temp = new Color (255, 255, 255, 1);
		shareFadeBg.color = temp;
		temp.a = 0;
		shareFadeBg.DOColor(temp, 1).OnComplete(()=> {
			shareFadeBgGo.SetActive(false);
		});
	}
	void shareFadeIn()
	{
		shareFadeBgGo.SetActive (true);
		Image shareFadeBg = shareFadeBgGo.GetComponent<Image> ();
		Color temp = new Color (255, 255, 255, 0);
		shareFadeBg.color = temp;
		temp.a = 1;
		shareFadeBg.DOColor (temp, 1);
	}
	void gotoNext()
	{
		shareFadeBgGo.SetActive (true);
		Image shareFadeBg = shareFadeBgGo.GetComponent<Image> ();
		Color temp = new Color (255, 255, 255, 0);
		shareFadeBg.color = temp;
		temp.a = 1;
		// The panel is hidden only once the cover is fully opaque, so the switch to the title or
		// the next scene happens behind the cover.
		shareFadeBg.DOColor(temp,1).OnComplete(()=> {
			sharePanelGO.SetActive(false);
			shareFadeBgGo.SetActive(false);

			if(GameDefine.isHasNextBigScene())
			{
				titleFadeIn();
			}
			else
			{
				ChangeSceneManager.inc.gotoScene("GameStartScene");
			}

		});
	}
	
	void Update () 
	{
	}
}
