// The host's part: the objects each scene holds, with the fields the inspector would set. An
// object is built inactive and switched on once its fields are set, as a loaded scene is.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects by hand; the caller keeps the returned buttons and clicks them by
/// key.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Called once for each loaded scene with its name. Any other name builds nothing. Button keys
    /// are set with the indexer, so loading a scene again replaces the earlier entries instead of
    /// throwing.
    /// </summary>
    public static void build(string scene, Dictionary<string, Button> buttons)
    {
        switch (scene)
        {
            case "Login":
                // The canvas root is switched on before Login is made, so Login's object only goes
                // live after it.
                buildUIRoot();
                Login login = make<Login>("Login", null);
                login.obj = make<InputField>("Account", login.transform);
                login.gameObject.SetActive(true);
                // The listeners are bound to this Login instance's methods, so a click runs them
                // on the live component.
                buttons["LoginBtn"] = button("LoginBtn", login.ReqHttpLogin);
                buttons["OfflineBtn"] = button("OfflineBtn", login.offlineMode);
                break;
            case "Hall":
                make<HallMgr>("HallMgr", null).gameObject.SetActive(true);
                // The hall's "go online" button: a Login whose Start sees the hall and does nothing.
                Login online = make<Login>("OnlineLogin", null);
                online.gameObject.SetActive(true);
                buttons["OnlineBtn"] = button("OnlineBtn", online.ReqHttpLogin);
                break;
            case "Combat":
                CombatMgr mgr = make<CombatMgr>("CombatMgr", null);
                // Spawn points are at x -6 and x 6 on z 0. Each is made by point(), so it is
                // already active and has no parent.
                mgr.roleSpawnRoots = new List<Transform> { point("Spawn1", -6, 0), point("Spawn2", 6, 0) };
                mgr.cameraRootTrans = point("CameraRoot", 0, 0);
                Camera cam = make<Camera>("Main Camera", mgr.cameraRootTrans);
                // The tag lets Camera.main find this camera. Program uses Camera.main to turn an
                // enemy's position into a tap point.
                cam.gameObject.tag = "MainCamera";
                // The camera sits at local (0, 14, -12). It is pitched 50 degrees down, close to
                // atan(14/12) ≈ 49.4, so it looks at about the camera root.
                cam.transform.localPosition = new Vector3(0, 14, -12);
                cam.transform.localRotation = Quaternion.Euler(50, 0, 0);
                cam.gameObject.SetActive(true);
                mgr.sceneModelMgr = make<SceneModelMgr>("SceneModels", null);
                mgr.sceneModelMgr.gameObject.SetActive(true);
                // The manager is switched on last, once its camera, scene models and fields are in
                // place.
                mgr.gameObject.SetActive(true);
                break;
            case "Physics":
                testPhysics phys = make<testPhysics>("testPhysics", null);
                phys.tips = make<Text>("Tips", null);
                phys.tips.gameObject.SetActive(true);
                // Program moves A from x -6 to x 6 in 0.2 steps (i 0..60). Along z 0 it crosses B
                // at the origin but stays 3.5 from C, since C at z 5 minus radius 1 minus
                // half-size 0.5 leaves 3.5.
                BoxCollider a = make<BoxCollider>("A", null);
                a.size = new Vector3(1, 1, 1);
                a.transform.position = new Vector3(-6, 0, 0);
                BoxCollider b = make<BoxCollider>("B", null);
                b.size = new Vector3(2, 1, 0.5f);
                b.transform.rotation = Quaternion.Euler(0, 45, 0);
                SphereCollider c = make<SphereCollider>("C", null);
                c.radius = 1;
                c.transform.position = new Vector3(0, 0, 5);
                phys.colliders = new List<GameObject> { a.gameObject, b.gameObject, c.gameObject };
                // The colliders go live before testPhysics, so it finds them already active.
                foreach (GameObject go in phys.colliders)
                    go.SetActive(true);
                phys.gameObject.SetActive(true);
                break;
            case "Effects":
                Camera main = make<Camera>("Main Camera", null);
                main.gameObject.tag = "MainCamera";
                main.transform.position = new Vector3(0, 0, -10);
                ScreenTwist twist = main.gameObject.AddComponent<ScreenTwist>();
                twist.shader = Shader.Find("Hidden/ScreenTwist");
                // Both effects start disabled.
                twist.enabled = false;
                ScreenTargetTwist targetTwist = main.gameObject.AddComponent<ScreenTargetTwist>();
                targetTwist.shader = Shader.Find("Hidden/ScreenTargetTwist");
                targetTwist.enabled = false;
                targetTwist.twistCamera = make<Camera>("Camera_ScreenTargetTwist", main.transform);
                // The extra camera is disabled, so Unity does not render it on its own.
                targetTwist.twistCamera.enabled = false;
                test t = make<test>("test", null);
                t.obj = twist;
                t.obj1 = targetTwist;
                t.twistTrans = point("TwistTarget", 2, 3);
                // The main camera and its effects are switched on before the test object.
                main.gameObject.SetActive(true);
                t.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The canvas root that the first scene holds: CommonUIRoot and the loading bar under it.
    /// </summary>
    public static void buildUIRoot()
    {
        CommonUIRoot root = make<CommonUIRoot>("Canvas", null);
        root.canvasRoot = root.transform;
        LoadProgressBar bar = make<LoadProgressBar>("LoadProgressBar", root.transform);
        bar.tips = make<Text>("Tips", bar.transform);
        bar.barImage = make<Image>("Bar", bar.transform);
        bar.imageTwist = bar.barImage.gameObject.AddComponent<ImageTwist>();
        bar.barSpeed = 1;
        bar.tips.gameObject.SetActive(true);
        bar.barImage.gameObject.SetActive(true);
        root.gameObject.SetActive(true);
        // The bar is a child of the root, so it is only active in the hierarchy once the root is
        // on.
        bar.gameObject.SetActive(true);
    }

    /// <summary>
    /// The material an image effect made for itself.
    /// </summary>
    public static Material material(MonoBehaviour effect)
    {
        // The private field is read by name. The value can be null, and Program asks again each
        // frame until it is not.
        return (Material)effect.GetType().GetField("_Material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect);
    }

    static T make<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        // Unity runs a component's Awake and OnEnable only when its object becomes active. Making
        // the object inactive first delays them until the caller has set the fields.
        go.SetActive(false);
        // The false argument keeps local values. A null parent leaves the object at the scene
        // root.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static Transform point(string name, float x, float z)
    {
        Transform trans = new GameObject(name).transform;
        trans.position = new Vector3(x, 0, z);
        return trans;
    }

    static Button button(string name, UnityEngine.Events.UnityAction onClick)
    {
        // A button has nothing more to set, so it is switched on right after its listener is
        // added.
        Button btn = make<Button>(name, null);
        btn.onClick.AddListener(onClick);
        btn.gameObject.SetActive(true);
        return btn;
    }
}
