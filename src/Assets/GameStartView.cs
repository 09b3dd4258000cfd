/*
 * Runs the start screen. In Start it looks up the start, continue, settings and music controls by
 * name, attaches their listeners, shows the continue toggle only when a saved chapter exists, and
 * fades out the covering mask. Starting resets the saved role data and loads index 0. Continuing
 * loads the saved chapter index, which gotoOtherScene splits into two indices for GameDefine. The
 * settings button and a click on the message panel slide and fade that panel in and out. The music
 * toggle plays or stops the background track and saves the choice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameStartView : MonoBehaviour {
    private GameObject startBtn;
    private GameObject continueBtn;
    private Toggle startGameTg;
    private Toggle continueGameTg;
    private GameObject pwSpite;
    private GameObject tip;
    private GameObject pwBtn;
    private GameObject inputPwText;
    public const string SCENE_NAME = "GameStartScene";
    private AudioSource audioObj;

    private GameObject settingObject;
    private Button settingBtn;
    private GameObject BGMObject;
    private Toggle BGMBtn;

    private GameObject thxGo;
    private Transform thxPanelImgTs;
    /// <summary>
    /// Rest position of the panel image, read in Start before any tween runs; opening and closing
    /// both move relative to it.
    /// </summary>
    private Vector3 orgPos;
    private Button thxBtn;
    private Image thxImg;
    private Color imgC;

    private void Awake() {
        if(GameDefine.getBgmSet())
            AudioManager.Instance.Play("littleChapterBg");
    }

    void Start () {
        GameDefine.changeGameStart(true);
        startBtn = GameObject.Find("toggleStartGame");
        startGameTg = startBtn.GetComponent<Toggle>();
        startGameTg.onValueChanged.AddListener(GameStartClick);

        continueBtn = GameObject.Find("toggleContinueGame");
        continueGameTg = GameObject.Find("toggleContinueGame").GetComponent<Toggle>();
        continueGameTg.onValueChanged.AddListener(ContinueGameClick);

        settingObject = GameObject.Find("settingBtn");
        settingBtn = settingObject.GetComponent<Button>();
        settingBtn.onClick.AddListener(openMessageView);

        BGMObject = GameObject.Find("BGMBtn");
        BGMBtn = BGMObject.GetComponent<Toggle>();
        BGMBtn.onValueChanged.AddListener(onChangeBgm);
        if (GameDefine.getBgmSet()) {
            // The listener is already attached, so if this changes the toggle's value, onChangeBgm
            // runs and saves the same setting again.
            BGMBtn.isOn = true;
        } else {
            BGMBtn.isOn = false;
        }

        int chapter = GameDefine.getRoleData("game_chapter");
        // -1 is treated as "no saved chapter", both here and in ContinueGameClick.
        if(chapter == -1) {
            continueBtn.SetActive(false);
        } else {
            continueBtn.SetActive(true);
        }

        GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        audioObj = mainCamera.GetComponent<AudioSource>();

        
        GameObject fadeObj = GameObject.Find("fadeMask");
        RawImage mask = fadeObj.GetComponent<RawImage>();
        mask.DOColor(new Color(1,1,1,0), 1).OnComplete(() => {
            fadeObj.SetActive(false);
        });

        thxGo = GameObject.Find("messagePanel");
        // The panel is found before it is deactivated, because GameObject.Find does not locate
        // inactive objects.
        thxGo.SetActive(false);
        thxPanelImgTs = thxGo.transform.GetChild(0);
        orgPos = thxPanelImgTs.position;
        thxBtn = thxGo.GetComponent<Button>();
        thxBtn.onClick.AddListener(closeMessageView);
        thxImg = thxPanelImgTs.GetComponent<Image>();
        imgC = thxImg.color;
    }

    void Update() {
    }

    void GameStartClick(bool val) {
        if (val) {
            //重置角色信息
            GameDefine.resetAllRoleData();
            //界面跳转
            gotoOtherScene();
        }
    }

    /// <summary>
    /// Worked example: pwdIdx 6 gives a = 6 / 4 = 1 and b = 6 % 4 = 2, and the default 0 gives (0,
    /// 0). Both toggle listeners are removed first, so later toggle changes no longer reach the
    /// click handlers.
    /// </summary>
    void gotoOtherScene(int pwdIdx = 0) {
        audioObj.Play();
        startGameTg.onValueChanged.RemoveListener(GameStartClick);
        continueGameTg.onValueChanged.RemoveListener(ContinueGameClick);
        int a = pwdIdx / 4;
        int b = pwdIdx % 4;
        GameDefine.initChapter(a, b);
        string toSceneName = GameDefine.getChapterName(a, b);
        ChangeSceneManager.inc.gotoSceneByFade(toSceneName);
    }

    void ContinueGameClick(bool val) {
        audioObj.Play();
        int chapter = GameDefine.getRoleData("game_chapter");
        if(chapter == -1) {
            return;
        }
        gotoOtherScene(chapter);
    }

    void ContinueGame() {
    }

    //打开面版
    private void openMessageView() {
        thxGo.SetActive(true);
        thxImg.color = new Color(imgC.r, imgC.g, imgC.b, 0);
        // The image starts 20 units above its rest point and fully transparent, then moves down
        // and fades in over 0.3 s.
        thxPanelImgTs.position = new Vector3(orgPos.x, orgPos.y + 20, orgPos.z);
        thxPanelImgTs.DOMove(orgPos, 0.3f);
        thxImg.DOColor(imgC, 0.3f);
    }

    //关闭面板
    public void closeMessageView() {
        // Reverses the opening tween. The panel is deactivated only after the move finishes.
        thxPanelImgTs.DOMove(new Vector3(orgPos.x, orgPos.y + 20, orgPos.z), 0.3f).OnComplete(() => {
            thxGo.SetActive(false);
        });
        thxImg.DOColor(new Color(imgC.r, imgC.g, imgC.b, 0), 0.3f);
    }

    //config
    //背景音乐开关
    private void onChangeBgm(bool selectVal) {
        if (selectVal) {
            AudioManager.Instance.Play("littleChapterBg");
        } else {
            AudioManager.Instance.stop();
        }

        GameDefine.saveBgmSet(selectVal);
    }
}
