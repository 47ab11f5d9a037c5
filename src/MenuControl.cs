/*
 * Drives top-level screen switching. Start waits for the data and network load flags, showing a
 * loading prefab meanwhile, then opens the Title screen through MoveScene. MoveScene maps
 * GameManager.mainScene to a prefab name and slot. SceneCreation then either instantiates that
 * prefab under the 00_Scene anchor or reactivates the cached instance, while DelaySceneOff hides
 * the previous screen after a delay. The Escape key routes through BackKeyState, which offers to
 * quit or close when no popup is open; otherwise it closes or advances the current popup, chaining
 * tutorial to attendance to advertising consent.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;


public class MenuControl : MonoBehaviour
{
    /// <summary>
    /// Cached singleton; the getter searches the scene only while this is null, so it returns null
    /// if no MenuControl exists.
    /// </summary>
    static MenuControl _Instance;
    public static MenuControl Instance {
        get {
            if( _Instance == null ) {
                _Instance = FindObjectOfType (typeof(MenuControl)) as MenuControl;
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Screen instances indexed by slot; reusing the same index means a screen is instantiated once
    /// and only toggled afterwards.
    /// </summary>
    public GameObject[] SCENE_OBJ;

    GameObject ROUTE_OBJ;
    GameObject LOAD_OBJ;
    
    /// <summary>
    /// Integer value of GameManager.mainScene for the screen currently shown, or -1 before the
    /// first one; DelaySceneOff uses it directly as a SCENE_OBJ index.
    /// </summary>
    int BeforeSceneNum = -1;

    /// <summary>
    /// Set when a switch begins, except when leaving slot 0, and cleared by DelaySceneOff once the
    /// old screen is hidden.
    /// </summary>
    public bool IsSceneMoving;

    public GameObject MainCamera;
    public GameObject DoppleObj;

    /// <summary>
    /// Runs as a coroutine so it can yield each frame until both load flags are set; the Title
    /// screen is not created before that.
    /// </summary>
    IEnumerator Start ()
    {
        SCENE_OBJ = new GameObject[3]; // 비효율적이기 때문에 개수정해서 돌리기 (수정가능성)
        ROUTE_OBJ = transform.FindChild("Camera/Anchor/00_Scene").gameObject;
        // Stays null when data was already loaded, so the cleanup at the end is skipped.
        GameObject p_go = null;
        if (!DataReader.Instance.mDataLoaded)
        {
            GameObject p_res = Resources.Load("Prefab/SceneInitObj") as GameObject;
            if (p_res != null)
            {
                p_go = NGUITools.AddChild(ROUTE_OBJ, p_res);
            }

            if (p_go)
            {
                p_go.SetActive(true);
            }
            while (!DataReader.Instance.mDataLoaded) yield return null;
        }
        while (!NetworkManager.Instance.bLoadData) yield return null;
        GameManager.mainScene = MainScene.Title;
        MoveScene();

        GameManager.SetGraphic();

        if (p_go)
        {
            p_go.SetActive(false);
            Destroy(p_go);
        }
    }

    public void SceneCreation(string name, int index)
    {
        //이전 화면이 있었으면
        Handheld.StartActivityIndicator();
        if (BeforeSceneNum != -1)
        {
            object[] param = new object[] { BeforeSceneNum };
            // The string overload passes this array as the single argument of DelaySceneOff, which
            // runs up to its first yield before SceneCreation continues.
            StartCoroutine("DelaySceneOff", param);
        }

        //처음 불러오는것이면 Instantiate
        if (SCENE_OBJ[index] == null)
        {
            LOAD_OBJ = Resources.Load("Prefab/ScenePrefab/" + name) as GameObject;

            if (LOAD_OBJ != null)
            {
                SCENE_OBJ[index] = NGUITools.AddChild(ROUTE_OBJ, LOAD_OBJ);
                SCENE_OBJ[index].name = name;
            }
        }
        //아니면 active만 값을 바꿈
        else
        {
            // Reactivation is followed by the same MsgInitScene call as first creation, so
            // receivers re-initialise each time the screen is shown.
            SCENE_OBJ[index].SetActive(true);
        }

        //오브젝트 생성할때 실행 할 함수
        SCENE_OBJ[index].SendMessage("MsgInitScene", SendMessageOptions.DontRequireReceiver);

        if (BeforeSceneNum != -1)
        {
            IsSceneMoving = true;
            if (BeforeSceneNum == 0)
            {
                IsSceneMoving = false;
            }
        }
        
        // The value recorded here is the slot hidden on the next switch, so it has to equal the
        // index passed in; MoveScene passes 1 for Title and 2 for InGame.
        BeforeSceneNum = (int)GameManager.mainScene;
        Handheld.StopActivityIndicator();
    }

    void Update()
    {
        // On Android the hardware back button is reported as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackKeyState();
        }
    }

    IEnumerator DelaySceneOff(object[] param)
    {
        // param[0] holds the boxed int from SceneCreation.
        int OffSceneNum = (int)param[0];

        if (OffSceneNum == -1) yield break;

        // Slots 0 and 1 are hidden at once, 7 and 8 after 0.1 s, and any other slot after 1.5 s.
        // For example, leaving Title (slot 1) hides it immediately.
        if (OffSceneNum != 0 && OffSceneNum != 1) //로고, 타이틀이 아니면
        {
            if (OffSceneNum == 7 || OffSceneNum == 8)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield return new WaitForSeconds(1.5f); //1.5초 뒤에 로딩하기
            }
        }

        // Slot 2 (InGame) is never deactivated here, so it stays active across switches.
        if (SCENE_OBJ[OffSceneNum] != null && OffSceneNum != 2) //인게임이 아니라면 꺼주기
        {
            SCENE_OBJ[OffSceneNum].SetActive(false);
        }
        
        IsSceneMoving = false;
        yield return null;
    }

    public void MoveScene()
    {
        // Only Title and InGame have a case; any other value creates nothing and leaves
        // BeforeSceneNum unchanged.
        switch (GameManager.mainScene)
        {
            case MainScene.Title:
                SceneCreation("Title", 1);
                break;

            case MainScene.InGame:
                SceneCreation("InGame", 2);
                break;
        }
    }

    public void InGameMove()
    {
        GameManager.mainScene = MainScene.InGame;
        MoveScene();
    }

    public void BackKeyState()
    {
        // A null POPUP_OBJ means no popup is open, so the key acts on the screen itself.
        if (PopupControl.Instance.POPUP_OBJ == null)
        {
            switch (GameManager.mainScene)
            {
                case MainScene.Title:
                    PopupControl.Instance.SystemConfirmPopup();
                    SystemConfirmPopup.Instance.ChangeMode(SystemConfirmPopup.MODE.CONFIRMQUIT); // 나중에 에러안뜨게 밑으로 뺌
                    break;

                case MainScene.InGame:
                    if (GameManager.TVSCENE == TvState.SpecialTv)
                    {
                        PopupControl.Instance.BasePopup();
                        BasePopup.Instance.SetInfo(BasePopup.TYPE.SPECIAL_CLOSE);
                    }
                    else if (GameManager.TVSCENE == TvState.TowerTv)
                    {
                        PopupControl.Instance.BasePopup();
                        BasePopup.Instance.SetInfo(BasePopup.TYPE.TOWER_CLOSE);
                    }
                    else if (GameManager.TVSCENE == TvState.MainTv && GameManager.tState == MainTapState.Costume)
                    {
                        // In the costume tab, the back key goes through the list's own back
                        // handler instead of offering to quit.
                        CostumeList.Instance.BackClick(null);
                    }
                    else
                    {
                        PopupControl.Instance.SystemConfirmPopup();
                        SystemConfirmPopup.Instance.ChangeMode(SystemConfirmPopup.MODE.CONFIRMQUIT); // 나중에 에러안뜨게 밑으로 뺌
                    }
                    break;
            }
        }
        else
        {
            // With a popup open, the action depends on which popup GameManager.popup records.
            if (GameManager.popup == Popup.MainStoryPopup)
            {
                if (GameManager.mainScene == MainScene.Title)
                {
                    // Dismissing the story popup while on Title is what starts the game.
                    Instance.InGameMove();
                }

                else
                {
                    PopupControl.Instance.PopupDestroy();
                }
            }
            else if (GameManager.popup == Popup.MercenaryStoryPopup)
            {
                PopupControl.Instance.POPUP_OBJ.GetComponent<MercenaryStoryPopup>().StoryClick(null);
            }
            else if (GameManager.popup == Popup.TutorialPopup)
            {
                // The first dismissal of the tutorial marks it done and may chain into the
                // attendance popup; later dismissals just close it.
                if (!UserData.GameData.Tutorial)
                {
                    UserData.GameData.Tutorial = true;

                    // Formatted as yyyyMMdd so that integer comparison follows calendar order; a
                    // value stored on an earlier day is always smaller.
                    string Now = string.Format("{0:0000}{1:00}{2:00}",
                            System.DateTime.Now.Year,
                            System.DateTime.Now.Month,
                            System.DateTime.Now.Day);

                    //출석 기록이 없거나 오늘 출석하지 않았다면

                    if (!string.IsNullOrEmpty(UserData.GameData.AttendanceDay))
                    {
                        // int.Parse throws if AttendanceDay holds a non-numeric string.
                        if (int.Parse(Now) > int.Parse(UserData.GameData.AttendanceDay))
                        {
                            PopupControl.Instance.AttendancePopup();
                        }
                    }
                    else
                    {
                        PopupControl.Instance.AttendancePopup();
                    }
                }
                else
                {
                    PopupControl.Instance.PopupDestroy();
                }
            }
            else if (GameManager.popup == Popup.AttendancePopup)
            {
                // Closing attendance leads to the advertising consent popup when no consent date
                // is stored or when the stored one is over seven days old; otherwise the popup
                // simply closes.
                string Now = string.Format("{0:0000}{1:00}{2:00}",
                                System.DateTime.Now.Year,
                                System.DateTime.Now.Month,
                                System.DateTime.Now.Day);

                //동의서를 받은 적이없으면
                if (string.IsNullOrEmpty(UserData.GameData.Advertising))
                {
                    // An empty Advertising value means consent has never been recorded.
                    PopupControl.Instance.AdvertisingPopup();
                }
                else
                {
                    // ParseExact throws FormatException unless Advertising is exactly yyyyMMdd. If
                    // the stored day plus seven is day X, the popup returns only once today is
                    // after X, that is from the eighth day on.
                    int AddData = int.Parse(System.DateTime.ParseExact(UserData.GameData.Advertising, "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(7).ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                    int NowData = int.Parse(Now);

                    // Dates are compared as yyyyMMdd integers. The stored date is moved forward
                    // seven calendar days before the comparison, so month and year ends count
                    // correctly.
                    if (AddData < NowData)
                    {
                        PopupControl.Instance.AdvertisingPopup();
                    }
                    else
                    {
                        PopupControl.Instance.PopupDestroy();
                    }
                }
            }
            else if (GameManager.popup == Popup.Result2Popup)
            {
                // Result2Popup is closed through its own PopupDestroy2 rather than PopupDestroy.
                PopupControl.Instance.PopupDestroy2();
            }
            else //나머지는 닫기
            {
                PopupControl.Instance.PopupDestroy();
            }
        }
    }
}
