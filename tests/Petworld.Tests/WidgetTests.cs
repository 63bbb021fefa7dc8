/*
 * Exercises the UI widgets through simulated mouse and touch input in the running scene: a popup's
 * close button, a popup's blocking rects, a scrollable list, a slider and the finger tracker.
 * Notify opens a notice popup and returns it, Finger holds the mouse up or down at a point for
 * some frames, and Shown lists the indexes of active list elements. Widgets built in code start
 * inactive through Inactive, so their fields are set before Awake runs, and are switched on
 * afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Petworld.Tests;

// issue 15: the UI framework's widgets, driven by touches
public class WidgetTests
{
    // set up as a popup list (AchievementsPopup) and its elements are
    public class TestList : ScrollableList
    {
        /// <summary>
        /// The test sets this to a template object, and the list adds it as every element.
        /// </summary>
        public TestElement prefab;
        /// <summary>
        /// Twenty elements at 160 pixels each are far more than the 768-pixel screen holds, so the
        /// list has room to scroll.
        /// </summary>
        public void Start() { for (int i = 0; i < 20; i++) AddElement(prefab); }
    }

    public class TestElement : ScrollableListElement
    {
        /// <summary>
        /// Counts the Populate calls, so the test can check that every shown element was filled.
        /// </summary>
        public int populated;
        public override void Populate() { populated++; }
        /// <summary>
        /// The position the list gives an element goes straight into its UIElement offset, which
        /// the test reads back.
        /// </summary>
        public override void SetOffset(Vector2 _offset) { GetComponent<UIElement>().offset = _offset; }
    }

    public class Fingers : FingerHelper
    {
        /// <summary>
        /// Each callback appends its event: a move records the delta rather than the position, and
        /// a hold records only the finger index.
        /// </summary>
        public string seen = "";
        /// <summary>
        /// UpdateFingers runs every frame so that the helper reads the current input.
        /// </summary>
        public void Update() { UpdateFingers(); }
        protected override void OnFingerDown(int _i, Vector2 _p) { seen += " down" + _i + _p; }
        protected override void OnFingerUp(int _i, Vector2 _p) { seen += " up" + _i + _p; }
        protected override void OnFingerMove(int _i, Vector2 _p, Vector2 _d) { seen += " move" + _i + _d; }
        protected override void OnFingerHoldDown(int _i, Vector2 _p) { seen += " hold" + _i; }
    }

    /// <summary>
    /// Opens a notice popup and gives it half a second to appear before returning it.
    /// </summary>
    static Popup Notify()
    {
        Game.GetMenuController().Notify("hello");
        Player.Wait(0.5f);
        return Game.GetMenuController().GetPopup();
    }

    /// <summary>
    /// Sets the mouse to a point, pressed or released, and steps that many frames so the widgets
    /// see the change.
    /// </summary>
    static void Finger(Vector2 _at, bool _down, int _frames) { Input.SetMouse(_at, _down); Player.Step(_frames); }

    static int[] Shown(TestElement[] _e) { return Enumerable.Range(0, _e.Length).Where(i => _e[i].gameObject.activeSelf).ToArray(); }

    // inactive until its fields are set, as a prefab's at Awake
    static GameObject Inactive(string _name, Transform _parent = null)
    {
        // The object is switched off before any component is added, so the components' Awake waits
        // until the test has set their fields and switched the object on.
        GameObject go = new GameObject(_name);
        go.SetActive(false);
        go.transform.parent = _parent;
        return go;
    }

    [Fact]
    public void ButtonClicksOnAStillTapOnlyWhileEnabled()
    {
        Run.Start();
        Popup popup = Notify();
        GameObject button = Player.Find("CloseButton");
        UIButton close = button.GetComponent<UIButton>();
        Vector2 at = Player.PointOf(button);

        // further than maxFingerMovement, still on the button
        Player.DragPoints(at, at + new Vector2(20, 0), 4);
        Player.Wait(0.5f);
        // The popup is still open, since a finger that moved does not click.
        Assert.False(popup == null);

        // A disabled button stays disabled while pressed and ignores the release.
        close.SetState(ButtonState.Disabled);
        Finger(at, true, 3);
        Assert.Equal(ButtonState.Disabled, close.GetState());
        Finger(at, false, 5);
        Assert.False(popup == null);

        // held a while (no pressed texture), up on the same spot
        close.SetState(ButtonState.Idle);
        // After four frames down the button shows Pressed, and a release on the same point closes
        // the popup.
        Finger(at, true, 4);
        Assert.Equal(ButtonState.Pressed, close.GetState());
        Finger(at, false, 5);
        // Unity's == null is true for a destroyed object, which is how the closed popup shows up
        // here.
        Assert.True(popup == null);
        Run.NoExceptions();
    }

    [Fact]
    public void PopupRectsKeepATapFromWhatIsBehindThem()
    {
        Run.Start();
        // Professor.isEnabled is static and outlives the test, so the finally block restores it.
        bool enabled = Professor.isEnabled;
        Professor.isEnabled = true;
        try
        {
            AchievementData data = Game.GetSaveData().achievementData;
            int clicks = data.numClickedProf;
            Player.Tap("Professor");
            // With no popup open, the tap reaches the Professor and counts one click.
            Assert.Equal(clicks + 1, data.numClickedProf);

            Notify();
            // The dim covers the whole 1024 by 768 screen.
            Assert.Equal(new Rect(0, 0, 1024, 768), Player.Find("Dim").GetComponent<GUITexture>().pixelInset);
            // the Professor is behind the panel, the menu ShopButton's lower edge only behind the dim
            Player.Tap("Professor");
            Rect shop = Player.Find("ShopButton").GetComponent<GUITexture>().pixelInset;
            // Five pixels above the ShopButton's lower edge lies under the dim but not under the
            // panel.
            Player.TapAt(new Vector2(shop.center.x, shop.y + 5));
            Assert.Equal(clicks + 1, data.numClickedProf);
            // Neither tap got through: the click count is unchanged and the store did not open.
            Assert.NotEqual(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);

            // the rects let go after the tap: the popup's button gets the next
            Player.Tap("CloseButton");
            Player.Wait(0.5f);
            Assert.True(Run.Logged("close popup: PopupNotify(Clone)"));

            // a closed popup's rect on a child switched off lets go too
            GameObject dim = Notify().transform.FindChild("Dim").gameObject;
            dim.SetActive(false);
            MenuController.ClosePopup();
            // ClosePopup disables the UIBlockingRect even though its object was inactive.
            Assert.False(dim.GetComponent<UIBlockingRect>().enabled);
        }
        finally
        {
            Professor.isEnabled = enabled;
        }
        Run.NoExceptions();
    }

    [Fact]
    public void ScrollableListShowsOnlyTheElementsInViewAfterADrag()
    {
        Run.Start();
        // The container is active under the inactive list, the template carries a UIElement, and
        // the list is switched on last, so that its Start sees both the container and the prefab.
        GameObject go = Inactive("TestList"), template = Inactive("Element");
        UIElement container = Inactive("Container", go.transform).AddComponent<UIElement>();
        container.gameObject.SetActive(true);
        template.AddComponent<UIElement>();
        TestList list = go.AddComponent<TestList>();
        list.container = container;
        list.prefab = template.AddComponent<TestElement>();
        list.verticalScrolling = true;
        go.SetActive(true);
        Player.Step(2);
        TestElement[] elements = container.GetComponentsInChildren<TestElement>(true);
        // Elements are stacked 160 pixels apart downwards, so element 7 sits at -1120.
        Assert.Equal(-160 * 7, elements[7].GetComponent<UIElement>().offset.y);
        // The list lowers the main camera's far clip plane while it exists, and destroying it puts
        // the value back to 1000.
        Assert.True(Camera.main.farClipPlane < 1f);
        // 768 / 160: the first element in view and 5 more
        Assert.Equal(Enumerable.Range(0, 6), Shown(elements));

        // a drag upwards scrolls on and eases out
        Player.DragPoints(new Vector2(500, 200), new Vector2(500, 500), 10);
        Player.Wait(30f);
        // The first element in view is the container offset divided by the 160-pixel element
        // height, rounded down.
        int first = Mathf.FloorToInt(container.offset.y / 160);
        Assert.True(first > 0);
        Assert.Equal(Enumerable.Range(first, 6), Shown(elements));
        // Every shown element has been populated at least once.
        Assert.All(Shown(elements), i => Assert.True(elements[i].populated > 0));

        Object.Destroy(go);
        Player.Step(1);
        Assert.Equal(1000f, Camera.main.farClipPlane);
    }

    [Fact]
    public void SliderHandleSnapsToTheStepUnderTheFinger()
    {
        Run.Start();
        GameObject go = Inactive("Slider"), handle = Inactive("Handle", go.transform);
        go.AddComponent<UIElement>().position = new Vector2(100, 100);
        handle.AddComponent<GUITexture>();
        UIButtonSlider slider = go.AddComponent<UIButtonSlider>();
        slider.handleUIElement = handle.AddComponent<UIElement>();
        slider.textureIdle = slider.texturePressed = new Texture2D(40, 40);
        handle.SetActive(true);
        go.SetActive(true);
        Player.Step(2);
        // The slider starts at value 1.
        Assert.Equal(1, slider.currentSliderValue);

        // slideDistance 300 in 4 steps of 75: the finger 270 above the slider is in step 3
        Vector2 at = Player.PointOf(handle);
        // The finger ends at 370, which is 270 above the slider at 100, or 3.6 steps of 75; the
        // handle lands at 225 = 3 × 75, the start of that step.
        Player.DragPoints(at, new Vector2(at.x, 370), 8);
        Assert.Equal(3, slider.currentSliderValue);
        Assert.Equal(new Vector2(0, 225), slider.handleUIElement.position);

        // beyond the end, and a drag that starts beside the handle does nothing
        Player.DragPoints(Player.PointOf(handle), new Vector2(at.x, 700), 8);
        // A drag past the end stops at the last value, 4.
        Assert.Equal(4, slider.currentSliderValue);
        // This drag starts at x 300, beside the handle, so the value stays.
        Player.DragPoints(new Vector2(300, 400), new Vector2(300, 110), 8);
        Assert.Equal(4, slider.currentSliderValue);

        // a press that got no focus lets go of its finger too
        FocusManager.SetLocked(true);
        Player.TapAt(Player.PointOf(handle));
        FocusManager.SetLocked(false);
        Player.DragPoints(new Vector2(300, 400), new Vector2(300, 110), 8);
        Assert.Equal(4, slider.currentSliderValue);
    }

    [Fact]
    public void FingerHelperReportsTouchesAndTheMouse()
    {
        Run.Start();
        // Its Update reads the input from the next step on.
        Fingers f = new GameObject("Fingers").AddComponent<Fingers>();
        Player.Step(1);
        // a touch: began, moved, stationary, ended
        for (int i = 0; i < 4; i++)
        {
            // TouchPhase values 0 to 3 are Began, Moved, Stationary and Ended; the touch starts at
            // x 10 and then stays at 30, so the only move is 20.
            Input.SetTouches(new[] { new Touch { fingerId = 1, position = new Vector2(i == 0 ? 10 : 30, 10), phase = (TouchPhase)i } });
            Player.Step(1);
        }
        Input.SetTouches(new Touch[0]);
        // Then the mouse acts as finger 0: two frames down at 100,100 give a down and a hold,
        // followed by a move of 20 to 120 and a release there.
        Finger(new Vector2(100, 100), true, 2);
        Finger(new Vector2(120, 100), true, 1);
        Finger(new Vector2(120, 100), false, 1);
        Assert.Equal(" down1(10.0, 10.0) move1(20.0, 0.0) hold1 up1(30.0, 10.0) down0(100.0, 100.0) hold0 move0(20.0, 0.0) up0(120.0, 100.0)", f.seen);
    }
}
