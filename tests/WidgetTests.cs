// Timers, dialogs, the loading bar, the trailing bar, the joystick, buttons and toggles, the
// effects, the UI root.
using System;
using System.Collections.Generic;
using norravel.matcap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// World.reset runs before and after each test, since xUnit makes and disposes an instance per
/// test.
/// </summary>
public class WidgetTests : IDisposable
{
    public WidgetTests()
    {
        World.reset();
    }

    public void Dispose()
    {
        World.reset();
    }

    static T make<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        // The object starts inactive, so the new component does not wake until the caller has set
        // its fields and activates it.
        go.SetActive(false);
        // false keeps the local transform as set, not the world position.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    // One frame, then the heap's tick, as StayForever.Update does.
    static void tick(float seconds)
    {
        PlayerLoop.RunFrame(seconds);
        TimerHeap.Tick();
    }

    static string text(GameObject box, string path)
    {
        // Find returns null for a missing path, so a wrong path fails the test with an exception.
        return box.transform.Find(path).GetComponent<Text>().text;
    }

    static bool placed(Joystick stick, float x, float y, float knobX, float knobY)
    {
        // Base (stick) and knob (stickCenter) are compared exactly, on x and y only.
        return (Vector2)stick.stick.localPosition == new Vector2(x, y) && (Vector2)stick.stickCenter.localPosition == new Vector2(knobX, knobY);
    }

    [Fact]
    public void TimersFireOnceOrRepeatWithTheirArguments()
    {
        // The heap's clock starts at zero.
        TimerHeap.Reset();
        List<string> fired = new List<string>();
        TimerHeap.AddTimer(500, 0, () => fired.Add("once"));
        // Delays and intervals are in milliseconds: this one fires at once and then every 0.3 s.
        TimerHeap.AddTimer<int>(0, 300, (int a) => fired.Add("one " + a), 1);
        TimerHeap.AddTimer<int, string>(100, 0, (int a, string b) => fired.Add("two " + a + b), 2, "b");
        TimerHeap.AddTimer<int, string, bool>(200, 0, (int a, string b, bool c) => fired.Add("three " + a + b + c), 3, "b", true);
        // 42 frames of 1/60 s make 0.7 s: the repeater fires at about 0, 0.3 and 0.6, the others
        // at 0.1, 0.2 and 0.5, giving the order below.
        for (int i = 0; i < 42; i++)
            tick(1f / 60);
        Assert.Equal(new[] { "one 1", "two 2b", "three 3bTrue", "one 1", "once", "one 1" }, fired);
    }

    [Fact]
    public void RepeatingTimersKeepTheirScheduleAndDeletedOrResetOnesStop()
    {
        TimerHeap.Reset();
        int repeats = 0, once = 0, self = 0;
        TimerData timer = TimerHeap.AddTimerData(0, 500, () => repeats++);
        // Deleted before its delay runs out, this one never fires.
        TimerHeap.DelTimer(TimerHeap.AddTimer(100, 0, () => once++));
        uint selfId = 0;
        // The handler deletes its own timer, so it runs once though it repeats.
        selfId = TimerHeap.AddTimer(0, 100, () => { self++; TimerHeap.DelTimer(selfId); });
        tick(0.03f);
        // Due 0.001, fired at 0.03: next due 0.501, not 0.53; then 0.501, 1.001, 1.501 in one tick.
        Assert.Equal(0.501f, timer.UnNextTick, 4);
        tick(1.6f);
        Assert.Equal((4, 0, 1), (repeats, once, self));

        // Reset drops the pending repeater and sets the clock back to zero; ids start again at 1.
        TimerHeap.Reset();
        Assert.Equal(0f, TimerHeap.unTick);
        Assert.Equal(1u, TimerHeap.AddTimer(0, 0, () => once++));
        // The repeater went with the reset, so only the new one-shot runs.
        tick(2f);
        Assert.Equal((4, 1), (repeats, once));
    }

    [Fact]
    public void TimerProxyRestartsWithItsOwnHandlerAndClearCatchesUpWhatIsDue()
    {
        TimerHeap.Reset();
        int calls = 0, other = 0, near = 0, far = 0;
        TimerProxy proxy = null, a = null, b = null;
        // A 100 ms one-shot: not yet due at 0.05 s, run by 0.11 s.
        TimerProxy.Start(ref proxy, 100, 0, () => calls++);
        tick(0.05f);
        Assert.Equal(0, calls);
        tick(0.06f);
        Assert.Equal(1, calls);
        // Started twice, queued once.
        TimerProxy.Start(ref proxy, 0, 100, () => other++);
        proxy.startTimer();
        tick(0.05f);
        // calls rises to 2 and other stays 0: the proxy keeps the handler it was first given.
        Assert.Equal((2, 0), (calls, other));
        // resetTimer leaves the proxy stopped: a whole second passes without a call until
        // startTimer.
        proxy.resetTimer(200);
        tick(1f);
        Assert.Equal(2, calls);
        proxy.startTimer();
        tick(0.01f);
        tick(0.5f);
        Assert.Equal(5, calls);
        // Stopped again, now a 1000 ms one-shot that the later startTimer queues.
        proxy.resetTimer(1000, 0);

        TimerProxy.Start(ref a, 0, 1000, () => near++);
        TimerProxy.Start(ref b, 0, 1000, () => far++);
        // Both repeaters fire on this first tick, so near and far are 1.
        tick(0.1f);
        // b is next due 0.9 s away, more than half its 1 s interval, so clearing it adds no call.
        b.clear();
        tick(0.6f);
        // Due in 0.3 s, within half the interval: one call now. A pending one-shot runs too.
        a.clear();
        proxy.startTimer();
        proxy.clear();
        // The cleared proxies stay stopped: three seconds and a second clear add no calls.
        tick(3f);
        proxy.clear();
        Assert.Equal((2, 1, 6), (near, far, calls));

        // Stopped, or never started: clear runs nothing.
        proxy.startTimer();
        // resetTimer stops it again before clear.
        proxy.resetTimer(0);
        proxy.clear();
        TimerProxy idle = null;
        // The final false creates the proxy without starting it.
        TimerProxy.Start(ref idle, 1000, 0, () => calls++, false);
        idle.clear();
        Assert.Equal(6, calls);
    }

    [Fact]
    public void DialogsOpenUnderTheRootAndAreReusedWithTheNewText()
    {
        // The boxes do not appear at once, so World.run waits until both clones sit under the
        // root.
        Scenes.buildUIRoot();
        List<string> calls = new List<string>();
        WarningBox.create("first", () => calls.Add("warn 1"));
        ConfirmBox.create("ask", () => calls.Add("ok 1"), () => calls.Add("cancel 1"), "Yes", "No");
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)") && null != World.ui("UI_ConfirmBox(Clone)")));
        GameObject warning = World.ui("UI_WarningBox(Clone)"), confirm = World.ui("UI_ConfirmBox(Clone)");
        // Without button texts the boxes show their default labels.
        Assert.Equal(new[] { "first", "确定", "ask", "Yes", "No" }, new[] { text(warning, "Content"), text(warning, "Btn_OK/Text"),
            text(confirm, "Content"), text(confirm, "OKBtn/Text"), text(confirm, "CancelBtn/Text") });

        Program.click(warning.transform.Find("Btn_OK").gameObject);
        Program.click(confirm.transform.Find("CancelBtn").gameObject);
        // Each click hides its box.
        Assert.False(warning.activeSelf || confirm.activeSelf);
        WarningBox.create("second", () => calls.Add("warn 2"), "OK");
        ConfirmBox.create("again", () => calls.Add("ok 2"));
        // The same objects come back rather than new clones.
        Assert.True(warning.activeSelf && confirm.activeSelf);
        // The cancel label falls back to its default: the earlier "No" is not kept.
        Assert.Equal(new[] { "second", "OK", "again", "取消" }, new[] { text(warning, "Content"), text(warning, "Btn_OK/Text"),
            text(confirm, "Content"), text(confirm, "CancelBtn/Text") });
        Program.click(confirm.transform.Find("OKBtn").gameObject);
        // Only the clicked buttons' callbacks run, each from the create call that was showing.
        Assert.Equal(new[] { "warn 1", "cancel 1", "ok 2" }, calls);
    }

    [Fact]
    public void TwoCallsBeforeThePrefabHasLoadedMakeOneBoxOfEachKind()
    {
        Scenes.buildUIRoot();
        WarningBox.create("Room closed");
        WarningBox.create("Room closed");
        ConfirmBox.create("one");
        ConfirmBox.create("two");
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)") && null != World.ui("UI_ConfirmBox(Clone)")));
        // Extra frames let any later load finish before the children are counted.
        World.frames(5);
        List<string> shown = new List<string>();
        for (int i = 0; i < UIMgr.canvasRoot.childCount; i++)
            shown.Add(UIMgr.canvasRoot.GetChild(i).name);
        Assert.Single(shown, "UI_WarningBox(Clone)");
        Assert.Single(shown, "UI_ConfirmBox(Clone)");
        // The later text wins.
        Assert.Equal("two", text(World.ui("UI_ConfirmBox(Clone)"), "Content"));
    }

    [Fact]
    public void ADialogCallbackCanReopenIt()
    {
        Scenes.buildUIRoot();
        ConfirmBox.create("retry?", () => ConfirmBox.create("retrying"));
        Assert.True(World.run(() => null != World.ui("UI_ConfirmBox(Clone)")));
        GameObject box = World.ui("UI_ConfirmBox(Clone)");
        Program.click(box.transform.Find("OKBtn").gameObject);
        // The callback's reopen stands: the box is still shown after the click, with the new text.
        Assert.True(box.activeSelf);
        Assert.Equal("retrying", text(box, "Content"));
    }

    [Fact]
    public void TheLoadingBarFillsTheSceneThenTheResourceHalfAndHides()
    {
        Scenes.buildUIRoot();
        LoadProgressBar bar = LoadProgressBar.instance;
        Material twist = bar.barImage.material;
        bar.reset(true, "Loading");
        Assert.True(bar.tips.gameObject.activeSelf && bar.tips.text == "Loading" && bar.barImage.fillAmount == 0);

        LoadProgressBar.updateProgress(0.6f, LoadingType.Scence);
        World.frames(30);
        // The scene report of 0.6 brings the bar to about 0.3 within half a second.
        Assert.InRange(bar.barImage.fillAmount, 0.3f, 0.317f);
        // rotateSpeed 0.05, half a second after the reset; shrinkSpeed 1 keeps 0.
        Assert.Equal(0.025f, twist.GetFloat("_curRotRadians"), 3);
        Assert.Equal(0f, twist.GetFloat("_curShrinkDis"));
        LoadProgressBar.updateProgressInLua(0.4f, (int)LoadingType.Resource);
        LoadProgressBar.updateProgress(0.9f, LoadingType.Scence);
        World.frames(30);
        // A resource report of 0.4 with the scene at 0.9 brings it to about 0.7.
        Assert.InRange(bar.barImage.fillAmount, 0.7f, 0.717f);
        LoadProgressBar.updateProgress(1f, LoadingType.Resource);
        World.frames(1);
        // Frames are 1/60 s: the bar climbs 5/60 in one towards the full report, rather than
        // jumping.
        Assert.Equal(0.7f + 5f / 60, bar.barImage.fillAmount, 2);
        // Once full, the bar hides itself.
        Assert.True(World.run(() => !bar.gameObject.activeSelf, 2));

        // A whole-bar reset: no tips, a fifth at once, reports taken as they are.
        bar.reset();
        Assert.False(bar.tips.gameObject.activeSelf);
        World.frames(20);
        // The fifth is reached within twenty frames.
        Assert.InRange(bar.barImage.fillAmount, 0.2f, 0.217f);
        LoadProgressBar.updateProgress(0.5f, LoadingType.Scence);
        World.frames(30);
        Assert.InRange(bar.barImage.fillAmount, 0.5f, 0.517f);
    }

    static ImageElapse hpBar()
    {
        // The object's own Image is the bar; Elapse, a child Image, is the trailing one.
        Image hp = make<Image>("SelfHp", null);
        ImageElapse bar = hp.gameObject.AddComponent<ImageElapse>();
        bar.elapseImage = make<Image>("Elapse", hp.transform);
        // A linear curve makes the trail's progress equal to its share of the elapse time.
        bar.curve = AnimationCurve.Linear(0, 0, 1, 1);
        // The child is activated while its parent is still inactive, so both wake when the parent
        // is activated.
        bar.elapseImage.gameObject.SetActive(true);
        hp.gameObject.SetActive(true);
        return bar;
    }

    [Fact]
    public void TheTrailingBarSnapsUpAndEasesDownAfterHalfASecond()
    {
        ImageElapse bar = hpBar();
        bar.fillAmount = 0.8f;
        // A rise moves the trailing image straight up with the bar.
        Assert.Equal(0.8f, bar.elapseImage.fillAmount);
        bar.fillAmount = 0.3f;
        Assert.Equal(0.3f, bar.image.fillAmount);
        // 29 frames are under the half-second delay, so the trail still shows 0.8.
        World.frames(29);
        Assert.Equal(0.8f, bar.elapseImage.fillAmount);
        // Halfway through elapseTime after the delay: halfway along the linear curve.
        World.frames(31);
        // Sixty frames are the 0.5 s delay plus 0.5 s of a 1 s elapse time: 0.8 + (0.3 - 0.8) ×
        // 0.5 = 0.55.
        Assert.Equal(0.55f, bar.elapseImage.fillAmount, 2);
        World.frames(40);
        // At 100 frames the ease is over and the trail meets the bar.
        Assert.Equal(0.3f, bar.elapseImage.fillAmount);
        bar.fillAmount = 0.6f;
        Assert.Equal(0.6f, bar.elapseImage.fillAmount);
    }

    [Fact]
    public void TheTrailingBarSnapsAfterAReenableAndNeverTrailsBelowARise()
    {
        ImageElapse bar = hpBar();
        bar.fillAmount = 0.8f;
        bar.gameObject.SetActive(false);
        bar.gameObject.SetActive(true);
        bar.fillAmount = 0.5f;
        // After the object is re-enabled the first drop snaps the trail down instead of holding
        // 0.8.
        Assert.Equal(0.5f, bar.elapseImage.fillAmount);

        bar.fillAmount = 0.2f;
        World.frames(10);
        bar.fillAmount = 0.9f;
        World.frames(120);
        // A rise during the delay carries the trail up to 0.9, and it never eases back below it.
        Assert.Equal(0.9f, bar.elapseImage.fillAmount);
    }

    [Fact]
    public void TheJoystickPlacesBaseAndKnobAndReportsDirectionAndTouch()
    {
        RectTransform rect = make<RectTransform>("Joystick", null);
        Joystick stick = rect.gameObject.AddComponent<Joystick>();
        stick.stick = make<RectTransform>("Stick", rect);
        stick.stickCenter = make<RectTransform>("Center", rect);
        rect.gameObject.SetActive(true);
        List<Vector2> moves = new List<Vector2>();
        List<bool> touches = new List<bool>();
        stick.TouchEvent += (Vector2 delta) => moves.Add(delta);
        stick.TouchStateEvent += (bool down) => touches.Add(down);
        GameObject go = stick.gameObject;
        Program.press(go, new Vector2(200, 200), true);
        // A press places base and knob at the touch.
        Assert.True(placed(stick, 200, 200, 200, 200));
        ExecuteEvents.Execute(go, World.pointer(new Vector2(200, 230)), ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(go, World.pointer(new Vector2(300, 200)), ExecuteEvents.dragHandler);
        Assert.True(placed(stick, 200, 200, 255, 200));
        // The reported direction is the knob offset divided by 55: 30 up gives (0, 30/55); 100
        // right is held at 55 and gives (1, 0).
        Assert.True(moves[0] == new Vector2(0, 30f / 55) && moves[1] == new Vector2(1, 0));
        Program.press(go, new Vector2(300, 200), false);
        // Release sends base and knob back to (143, 134).
        Assert.True(placed(stick, 143, 134, 143, 134));
        Assert.Equal(new[] { true, false }, touches);

        // Outside the range the base is clamped; the knob stays at the touch, or 55 toward it.
        Program.press(go, new Vector2(100, 100), true);
        // The base's x may not go below 105, so a press at x = 100 puts it at 105 while the knob
        // stays on the touch.
        Assert.True(placed(stick, 105, 100, 100, 100));
        Program.press(go, new Vector2(50, 400), true);
        Vector2 knob = stick.stickCenter.localPosition - stick.stick.localPosition;
        // The base is clamped to (105, 326); the touch lies (-55, 74) from it, about 92 away, so
        // the knob stops 55 along that line.
        Assert.True(placed(stick, 105, 326, 105 + knob.x, 326 + knob.y));
        Assert.Equal(55f, knob.magnitude, 3);
        Assert.Equal(-55f / 74, knob.x / knob.y, 3);
    }

    [Fact]
    public void APressButtonReportsPressAndReleaseOfTheLeftButtonOnly()
    {
        PressButton btn = make<PressButton>("TalkBtn", null);
        btn.gameObject.SetActive(true);
        List<bool> pressed = new List<bool>();
        btn.onPress.AddListener((bool down) => pressed.Add(down));
        Program.press(btn.gameObject, Vector2.zero, true);
        Program.press(btn.gameObject, Vector2.zero, false);
        // A right-button press is ignored, as is a press on a non-interactable button.
        ExecuteEvents.Execute(btn.gameObject, World.pointer(Vector2.zero, PointerEventData.InputButton.Right), ExecuteEvents.pointerDownHandler);
        btn.interactable = false;
        Program.press(btn.gameObject, Vector2.zero, true);
        Assert.Equal(new[] { true, false }, pressed);

        // Turned off or hidden while held: the release is still reported.
        btn.interactable = true;
        Program.press(btn.gameObject, Vector2.zero, true);
        btn.interactable = false;
        Program.press(btn.gameObject, Vector2.zero, false);
        btn.interactable = true;
        Program.press(btn.gameObject, Vector2.zero, true);
        btn.gameObject.SetActive(false);
        // Deactivating the held button reports its release, the final false.
        Assert.Equal(new[] { true, false, true, false, true, false }, pressed);
    }

    [Fact]
    public void AnExpandedToggleAsksFirstLocksWhileOnAndSwitchesItsChildAndGraphics()
    {
        Toggle_Expand toggle = make<Toggle_Expand>("HeroToggle", null);
        Image back = make<Image>("Background", toggle.transform);
        Image check = make<Image>("Checkmark", toggle.transform);
        Text label = make<Text>("Label", toggle.transform);
        Toggle child = make<Toggle>("Child", null);
        (toggle.targetGraphic, toggle.graphic, toggle.childToggle) = (back, check, child);
        toggle.relativeGraphic.Add(label);
        // Both flags true: objects are hidden rather than faded, the target among them while on.
        toggle.hideObjType = toggle.hideTargetWhenOn = true;
        foreach (Component c in new Component[] { back, check, label, child, toggle })
            c.gameObject.SetActive(true);
        World.frames(1);
        // At start the toggle is off: the child cannot be used, the checkmark is hidden and the
        // background shown.
        Assert.False(child.interactable || check.gameObject.activeSelf || !back.gameObject.activeSelf);

        List<bool> asked = new List<bool>();
        // The check is asked for the new value and refuses the first time, allows the second.
        toggle.toggleCheck = (bool to) => { asked.Add(to); return asked.Count > 1; };
        Program.click(toggle.gameObject);
        // A refused check leaves the toggle off.
        Assert.False(toggle.isOn);
        Program.click(toggle.gameObject);
        Assert.Equal(new[] { true, true }, asked);
        Assert.True(toggle.isOn && child.interactable && check.gameObject.activeSelf);
        // Once on it locks itself and hides the background.
        Assert.False(toggle.interactable || back.gameObject.activeSelf);
        // The label in relativeGraphic is tinted with the toggle's disabled alpha.
        Assert.Equal(toggle.colors.disabledColor.a, label.canvasRenderer.GetColor().a);
        Program.click(toggle.gameObject);
        // A click while locked changes nothing.
        Assert.True(toggle.isOn);

        // The alpha mode keeps both objects and fades the target out while on.
        toggle.hideObjType = false;
        toggle.isOn = false;
        // Turned off in alpha mode, the background is fully opaque.
        Assert.Equal(1f, back.color.a);
        Program.press(toggle.gameObject, Vector2.zero, true);
        // A press tints the related label with the pressed colour.
        Assert.Equal(toggle.colors.pressedColor.r, label.canvasRenderer.GetColor().r);
        toggle.isOn = true;
        Assert.Equal(0f, back.color.a);
    }

    class Touches : ScreenActionProxy
    {
        /// <summary>
        /// Positions of every forwarded down and up, in order.
        /// </summary>
        public List<Vector2> downs = new List<Vector2>(), ups = new List<Vector2>();

        public override void onTouchDown(PointerEventData eventData)
        {
            downs.Add(eventData.position);
        }

        public override void onTouchUp(PointerEventData eventData)
        {
            ups.Add(eventData.position);
        }
    }

    [Fact]
    public void AnEmptyTouchAreaCatchesPressesForItsProxyOrSwallowsThem()
    {
        RectTransform area = make<RectTransform>("TouchArea", null);
        area.gameObject.AddComponent<Empty4Raycast>();
        UIScreenAction action = area.gameObject.AddComponent<UIScreenAction>();
        Touches touches = area.gameObject.AddComponent<Touches>();
        action.actProxy = touches;
        area.gameObject.SetActive(true);
        Program.press(area.gameObject, new Vector2(10, 20), true);
        Program.press(area.gameObject, new Vector2(30, 40), false);
        // Each press reaches the proxy with its screen position.
        Assert.Equal(new[] { new Vector2(10, 20) }, touches.downs);
        Assert.Equal(new[] { new Vector2(30, 40) }, touches.ups);

        action.actProxy = null;
        // With no proxy the area still takes the press, so Execute finds a handler, but nothing
        // reaches Touches.
        Assert.True(ExecuteEvents.Execute(area.gameObject, World.pointer(Vector2.zero), ExecuteEvents.pointerDownHandler));
        Assert.Single(touches.downs);
    }

    [Fact]
    public void TheEffectsSceneTwistsTheScreenOutThenInAndSwitchesTheEffectsOff()
    {
        SceneManager.LoadScene("Effects");
        test t = UnityEngine.Object.FindObjectOfType<test>();
        t.act = true;
        World.frames(1);
        Material twist = Scenes.material(t.obj), target = Scenes.material(t.obj1);
        List<string> calls = new List<string>();
        t.obj.callback = () => calls.Add("twist");
        t.obj1.callback = () => calls.Add("target");
        // The twist target (2, 0, 3) is right of the view's centre.
        Assert.True(target.GetVector("_TargetPos").x > 0.5f);
        World.frames(60);
        // shrinkSpeed 8 and rotateSpeed 15, one second in: 8^1 - 1 and 15.
        Assert.Equal(7f, twist.GetFloat("_curShrinkDis"), 1);
        Assert.Equal(15f, twist.GetFloat("_curRotRadians"), 1);
        float targetShrink = target.GetFloat("_curShrinkDis");
        World.frames(40);
        // The twist turns itself off between 101 and 106 frames after act and calls back once.
        Assert.True(t.obj.enabled);
        World.frames(5);
        Assert.False(t.obj.enabled);
        Assert.Equal(new[] { "twist" }, calls);
        // The target's shrink value keeps growing meanwhile.
        Assert.True(target.GetFloat("_curShrinkDis") > targetShrink);
        World.frames(190);
        // The target ends between 296 and 306 frames after act, then calls back.
        Assert.True(t.obj1.enabled);
        World.frames(10);
        Assert.False(t.obj1.enabled);
        Assert.Equal(new[] { "twist", "target" }, calls);

        // After 61 frames of act1 the rotation is 0.7 of 15 and the shrink uses 0.49, which is 0.7
        // squared.
        t.act1 = true;
        World.frames(61);
        Assert.Equal(15f * 0.7f, twist.GetFloat("_curRotRadians"), 1);
        Assert.Equal(Mathf.Pow(8, 0.49f) - 1, twist.GetFloat("_curShrinkDis"), 1);
        World.frames(45);
        // Within 45 more frames the twist is off again while the target stays on.
        Assert.False(t.obj.enabled);
        Assert.True(t.obj1.enabled);

        // Without a shader the effect stays off and calls back at once.
        ScreenTwist bare = make<Camera>("Bare", null).gameObject.AddComponent<ScreenTwist>();
        bare.gameObject.SetActive(true);
        bare.fadeOut(() => calls.Add("bare"));
        Assert.Equal("bare", calls[2]);
        Assert.False(bare.enabled);
    }

    [Fact]
    public void TheModelEffectsFaceTheCameraSortSetTheRoleColoursAndCloak()
    {
        SceneManager.LoadScene("Effects");
        Transform parent = new GameObject("Role").transform;
        parent.position = new Vector3(1, 2, 3);
        FaceToCamera face = make<FaceToCamera>("Fx", parent);
        face.moveDis = 2;
        face.transform.localPosition = Vector3.one;
        face.gameObject.SetActive(true);
        // From a parent at (1, 2, 3) with moveDis 2 the effect ends at (1, 2, 1): two less in z,
        // its local offset of one dropped.
        Assert.True(face.transform.position == new Vector3(1, 2, 1));

        MeshRenderer mesh = make<MeshRenderer>("Mesh", null);
        MeshOrderSetting order = mesh.gameObject.AddComponent<MeshOrderSetting>();
        (order.layName, order.orderNum) = ("Effect", 5);
        mesh.gameObject.SetActive(true);
        // Enabling applies the layer name and order to the renderer.
        Assert.Equal(("Effect", 5), (mesh.sortingLayerName, mesh.sortingOrder));

        // The last role to start sets the shared values.
        Color red = new Color(1, 0, 0), green = new Color(0, 1, 0);
        SetRolesMaterial first = make<SetRolesMaterial>("First", null);
        (first._GlobalColor, first._GlobalRimColor, first._GlobalRimInents) = (red, green, 2);
        // Second is never activated, so it never starts and first's values stay.
        make<SetRolesMaterial>("Second", null)._GlobalColor = new Color(0, 0, 1);
        first.gameObject.SetActive(true);
        World.frames(1);
        Assert.Equal((red, green, 2f), (Shader.GetGlobalColor("_srmGlobalColor"), Shader.GetGlobalColor("_srmGlobalRimColor"), Shader.GetGlobalFloat("_srmGlobalRimInents")));

        CloakingSet cloak = null;
        ResourceMgr.loadGameObjectAsync("Hero/Hero", (UnityEngine.Object obj) => cloak = ((GameObject)UnityEngine.Object.Instantiate(obj)).GetComponent<CloakingSet>());
        // The prefab does not load at once; World.run waits for the load callback.
        Assert.True(World.run(() => null != cloak));
        CloakingSet.CloakingNode node = new CloakingSet.CloakingNode { render = cloak.mainRoot.GetComponent<MeshRenderer>(),
            normalMat = new Material(Shader.Find("Role")), cloakingMat = new Material(Shader.Find("Cloak")) };
        cloak.renders.Add(node);
        cloak.setCloakingState(true);
        // Cloaking swaps in the cloaking material and hides fxRoot.
        Assert.Same(node.cloakingMat, node.render.material);
        Assert.False(cloak.fxRoot.activeSelf);
        cloak.setActive(false);
        // setActive(false) hides both roots.
        Assert.False(cloak.mainRoot.activeSelf || cloak.fxRoot.activeSelf);
        cloak.setCloakingState(false);
        Assert.Same(node.normalMat, node.render.material);
        // Leaving cloaking restores the normal material and shows both roots again.
        Assert.True(cloak.mainRoot.activeSelf && cloak.fxRoot.activeSelf);
    }

    [Fact]
    public void TheUIRootOutlivesSceneLoadsAndCleanUIHidesWhatItHolds()
    {
        Scenes.buildUIRoot();
        Transform root = UIMgr.canvasRoot;
        WarningBox.create("kept");
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)")));
        SceneManager.LoadScene("Login");
        World.frames(2);
        Assert.True(root);
        // After the Login scene loads, the same root and the loading bar under it remain.
        Assert.Same(root, UIMgr.canvasRoot);
        Assert.Same(root, LoadProgressBar.instance.transform.parent);
        // A dialog open before the load is still shown.
        Assert.True(World.ui("UI_WarningBox(Clone)").activeSelf);

        UIMgr.cleanUI();
        // cleanUI deactivates every child of the root.
        for (int i = 0; i < root.childCount; i++)
            Assert.False(root.GetChild(i).gameObject.activeSelf);
        // The Login scene's own root destroyed itself: none is left once the first one goes.
        UnityEngine.Object.DestroyImmediate(root.gameObject);
        Assert.Null(UnityEngine.Object.FindObjectOfType<CommonUIRoot>());
    }
}
