/*
 * Switches scenes and keeps a stack of suspended scene managers for additive loads. An additive
 * load through coroutineScene deactivates the current manager, clears its characters and sound,
 * and pushes it. BackScene pops that manager, reactivates it, re-runs Init on its child managers,
 * resets BattleManager and unloads the additive scene. A single-mode load clears the stack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class GSceneManager : MonoSingleton<GSceneManager>
{
    /// <summary>
    /// Static so it survives scene loads. It holds the deactivated managers of the scenes
    /// underneath the current additive one.
    /// </summary>
    private static  Stack<GSceneManager> sceneStack = new Stack<GSceneManager>();
    public enum SCENE_TYPE
    {
        Logo,
        Main,
        Dungeon,
        PVP,
        Tower,  // 바벨탑
        Dragon,
        Tutorial,
        MAX,
    }
    /// <summary>
    /// Set to true when an additive switch or a return begins. It is reset to false in Start of
    /// each new manager and at the end of coroutineBack.
    /// </summary>
    public static bool isSceneLoad = false;

    public static SCENE_TYPE back_scene = SCENE_TYPE.MAX;
    public SCENE_TYPE scene = SCENE_TYPE.Main;

    public override void Init()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so bstart keeps the daily rank check from running until
    /// Start has run and called OnEnable by hand. Re-enabling a restored manager in coroutineBack
    /// runs the check again.
    /// </summary>
    bool bstart;
    void Start()
    {
        isSceneLoad = false;

        bstart = true;

        OnEnable();
    }

    void OnEnable()
    {

        if (!bstart) return;

        if (scene == SCENE_TYPE.Main)
        {
            if (UserDataManager.i.match_info != null && UserDataManager.i.match_info.STAGE_DAILY_ENTRY_NOW == 1)
            {
                RealTimeEventManager.i.OnDayRankUpdate();
            }
        }
    }

    /// <summary>
    /// Deactivating a manager for an additive load clears the singleton slot here. coroutineBack's
    /// Init call fills it again after the pop.
    /// </summary>
    void OnDisable()
    {
        m_Instance = null;
    }

    public static bool IsScene(SCENE_TYPE scene_type)
    {
        return !bEnd && i.scene == scene_type;
    }

    public static void LoadScene(SCENE_TYPE scene_type, bool additive = false)
    {
        i.OnLoadScene(scene_type, additive);
    }

    public static void LoadScene(string sceneName, bool additive = false)
    {
        i.OnLoadScene(sceneName, additive);
    }

    public static void BackScene()
    {
        i.OnBackScene();
    }

    /// <summary>
    /// Only Logo, Main, Dungeon, PVP and Tower are matched. Dragon, Tutorial and any other name
    /// fall back to Main; for example, "Dragon" yields Main.
    /// </summary>
    public static SCENE_TYPE GetNameToType(string sceneName)
    {
        SCENE_TYPE type = SCENE_TYPE.Main;

        if (sceneName == SCENE_TYPE.Logo.ToString())
        {
            type = SCENE_TYPE.Logo;
        }
        else if (sceneName == SCENE_TYPE.Main.ToString())
        {
            type = SCENE_TYPE.Main;
        }
        else if (sceneName == SCENE_TYPE.Dungeon.ToString())
        {
            type = SCENE_TYPE.Dungeon;
        }
        else if (sceneName == SCENE_TYPE.PVP.ToString())
        {
            type = SCENE_TYPE.PVP;
        }
        else if (sceneName == SCENE_TYPE.Tower.ToString())
        {
            type = SCENE_TYPE.Tower;
        }

        return type;
    }
    

    public void OnLoadScene(SCENE_TYPE scene_type, bool additive = false)
    {
        StartCoroutine(coroutineScene(scene_type, additive));
    }

    /// <summary>
    /// Unlike the enum overload, this loads synchronously and skips the cleanup and the stack push,
    /// even when additive is true.
    /// </summary>
    public void OnLoadScene(string sceneName, bool additive = false)
    {
        back_scene = this.scene;

        this.scene = GetNameToType(sceneName);

        if (!additive)
            sceneStack.Clear();

        SceneManager.LoadScene(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    public void OnBackScene()
    {
        StartCoroutine("coroutineBack");
    }

    public bool is_Orientation(ScreenOrientation check_Orientation)
    {
        // Orientation is judged only by screen size: wider than tall counts as LandscapeLeft, and
        // anything else, a square screen included, counts as Portrait. A check for LandscapeRight
        // therefore never matches.
        ScreenOrientation cur_Orientation = (Screen.width > Screen.height) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        return check_Orientation == cur_Orientation;
    }

    IEnumerator coroutineBack()
    {
        if (sceneStack.Count > 0)
        {
            back_scene = scene;
            isSceneLoad = true;
            transform.Find("EventSystem").gameObject.SetActive(false);

            if (MonoSingleton<UISkillManager>.IsInstance())
                MonoSingleton<UISkillManager>.i.enabled = false;
            
            PopupManager.i.enabled = false;
            CharacterManager.i.enabled = false;
            MapManager.i.enabled = false;
            SoundManager.i.enabled = false;
            CameraManager.i.enabled = false;
            PopupUpMenu.i.enabled = false;
            ViewCameraShake.i.enabled = false;

            if (ObjectManager.IsInstance())
                ObjectManager.i.ClearObject();

            if (EffectManager.IsInstance())
                EffectManager.i.RemoveAllGoldObj();

            Debug.Log("---SceneManager coroutineBack");
            m_Instance = null; //GSceneManager 숨김
            DOTween.PauseAll();

            // Pops the manager that coroutineScene pushed. Reactivating it fires its OnEnable, and
            // Init puts it back in the singleton slot before its children are initialised again.
            GSceneManager sceneManager = sceneStack.Pop();
            sceneManager.gameObject.SetActive(true);
            sceneManager.Init();

            CameraManager objCamera = sceneManager.transform.GetComponentInChildren<CameraManager>();
            objCamera.Init();

            CharacterManager objChar = sceneManager.transform.GetComponentInChildren<CharacterManager>();
            objChar.Init();

            MapManager objMap = sceneManager.transform.GetComponentInChildren<MapManager>();
            objMap.Init();

            SoundManager objSound = sceneManager.transform.GetComponentInChildren<SoundManager>();
            objSound.Init();

            PopupUpMenu menu = sceneManager.transform.GetComponentInChildren<PopupUpMenu>();
            menu.Init();

            ViewCameraShake shake = sceneManager.transform.GetComponentInChildren<ViewCameraShake>();
            shake.Init();

            // Found while hidden too: the camera's Init above hides the main panel when the player comes back in landscape.
            UIPopupMain popupMain = sceneManager.GetComponentInChildren<UIPopupMain>(true);
            popupMain.Init();

            UISkillManager skillMan = sceneManager.GetComponentInChildren<UISkillManager>();

            skillMan.Init();

            GResourceManager resource = sceneManager.GetComponentInChildren<GResourceManager>();
            resource.Init();

            yield return new WaitForEndOfFrame();

            BattleManager._this = sceneManager.GetComponentInChildren<BattleManager>();
            BattleManager._this.OnReset();

            isSceneLoad = false;
            
            // Unloads by build index, using the integer value of this manager's scene. The Build
            // Settings order must therefore match SCENE_TYPE order, so Dungeon, for example, must
            // be at index 2.
            yield return SceneManager.UnloadSceneAsync((int)scene);
        }
    }

    IEnumerator coroutineScene(SCENE_TYPE scene_type, bool additive)
    {
        if(scene_type != SCENE_TYPE.Main && scene_type != SCENE_TYPE.Tutorial)
        {
            if(MonoSingleton<FiverManager>.IsInstance())
            {
                // 피버 초기화
                FiverManager.i.FiverEnd();
            }            
        }

        back_scene = this.scene;

        DOTween.PauseAll();

        if (MonoSingleton<UISkillManager>.IsInstance() && scene_type == SCENE_TYPE.Logo )
            MonoSingleton<UISkillManager>.i.Init_Data();

        if (ObjectManager.IsInstance())
            ObjectManager.i.ClearObject();

        if (EffectManager.IsInstance())
            EffectManager.i.RemoveAllGoldObj();

        // The current manager is pushed and deactivated, and its scene stays loaded underneath.
        // The manager's OnDisable then clears the singleton slot.
        if (additive)
        {
            PopupManager.i.AllClose();
            isSceneLoad = true;
            sceneStack.Push(this);
            SoundManager.i.Clear();
            CharacterManager.i.ClearCharacter();
            CharacterManager.OnNull();
            CameraManager.OnNull();
            gameObject.SetActive(false);
        }
        else
        {
            sceneStack.Clear();
        }

        // The scene is loaded by the enum name, so each SCENE_TYPE value used here must match a
        // scene name in the build.
        yield return SceneManager.LoadSceneAsync(scene_type.ToString(), additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }
}
