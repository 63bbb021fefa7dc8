/*
 * Checks three framework rules: how focus requests are settled, how UI rectangles map to screen
 * pixels, and how a follower walks to its target. Each test calls Run.Start for a fresh run and
 * then advances frames with Player.Step. Focus is requested through the static FocusManager, and
 * Handler components count each grant, so the assertions read those counts. The focus tests
 * release or unlock whatever they took before they end, because FocusManager's calls are static
 * and its state is still there for the next test.
 */
using UnityEngine;
using Xunit;

namespace Petworld.Tests;

// issue 3: the rules the framework's own types carry (focus, UI scale, target following)
public class FrameworkTests
{
    /// <summary>
    /// Counts grants in got: each OnGetFocus call adds one.
    /// </summary>
    public class Handler : MonoBehaviour, IFocusHandler
    {
        public int got;
        public void OnGetFocus() { got++; }
    }

    /// <summary>
    /// Creates a GameObject with the given name and attaches a Handler to it.
    /// </summary>
    static Handler New(string _name) { return new GameObject(_name).AddComponent<Handler>(); }

    [Fact]
    public void FocusGoesByPriorityThenZIndexAndStaysWithItsHolder()
    {
        Run.Start();
        Handler world = New("world"), ui = New("ui"), front = New("front"), item = New("item");

        // a UI object pressed over the world wins over the world object behind it
        FocusManager.RequestFocus(world, FocusPriority.InteractiveObject);
        FocusManager.RequestFocus(ui, FocusPriority.UIObject, 5);
        // Requests are settled on a frame step. The UIObject request beats the InteractiveObject
        // one here, so only ui counts a grant.
        Player.Step(1);
        Assert.Equal(0, world.got);
        Assert.Equal(1, ui.got);

        // the holder keeps it, even against a higher priority; a request not granted in its frame is dropped
        FocusManager.RequestFocus(item, FocusPriority.High);
        // item's High request meets ui still holding focus, so it is not granted. After ui
        // releases, the next step finds nothing pending, which shows that an ungranted request
        // does not carry over.
        Player.Step(1);
        FocusManager.ReleaseFocus(ui);
        Player.Step(1);
        Assert.Equal(0, item.got);

        // among UI objects the higher zIndex wins, whatever the order of the requests
        FocusManager.RequestFocus(front, FocusPriority.UIObject, 10);
        FocusManager.RequestFocus(ui, FocusPriority.UIObject, 5);
        // front's zIndex 10 beats ui's 5 even though front asked first. ui staying at 1 shows it
        // got no new grant.
        Player.Step(1);
        Assert.Equal(1, front.got);
        Assert.Equal(1, ui.got);
        FocusManager.ReleaseFocus(front);

        // With front released nobody holds focus, so a fresh High request is granted on the next
        // step.
        FocusManager.RequestFocus(item, FocusPriority.High);
        Player.Step(1);
        Assert.Equal(1, item.got);
        FocusManager.ReleaseFocus(item);
    }

    [Fact]
    public void LockedFocusGrantsNothing()
    {
        Run.Start();
        Handler h = New("h");
        try
        {
            FocusManager.RequestFocus(h, FocusPriority.actGlobal);
            // The request made before locking and the one made after share a frame, and with the
            // lock set neither is granted across two steps.
            FocusManager.SetLocked(true);
            FocusManager.RequestFocus(h, FocusPriority.actGlobal);
            Player.Step(2);
            Assert.Equal(0, h.got);
        }
        finally
        {
            // Unlocking in finally keeps a failed assertion from leaving the static lock on for
            // later tests.
            FocusManager.SetLocked(false);
        }
        // Once unlocked, even a Low request is granted, so the lock and not the handler blocked
        // the earlier ones.
        FocusManager.RequestFocus(h, FocusPriority.Low);
        Player.Step(1);
        Assert.Equal(1, h.got);
        FocusManager.ReleaseFocus(h);
    }

    [Fact]
    public void UIScaleMapsUICoordinatesToScreenPixelsAndBack()
    {
        Run.Start();
        Rect ui = new Rect(412, 230, 200, 80); // the menu's ShopButton
        try
        {
            // twice the target size: scaled; wider than 4:3: the target area centred
            Screen.SetResolution(2048, 1536, false);
            // 2048x1536 is twice 1024x768, so every value doubles: 412, 230, 200, 80 becomes 824,
            // 460, 400, 160. The reverse call halves them back.
            Assert.Equal(new Rect(824, 460, 400, 160), UIScaleManager.ApplyScaleInfo(ui));
            Assert.Equal(ui, UIScaleManager.ReverseApplyScaleInfo(new Rect(824, 460, 400, 160)));
            Screen.SetResolution(1600, 768, false);
            // At 1600x768 the height gives scale 1, and the 1024-wide target area is centred:
            // (1600 - 1024) / 2 = 288 is added to x, so 412 + 288 = 700.
            Assert.Equal(new Rect(700, 230, 200, 80), UIScaleManager.ApplyScaleInfo(ui));
            Assert.Equal(ui, UIScaleManager.ReverseApplyScaleInfo(new Rect(700, 230, 200, 80)));

            // the button is laid out and pressed where the conversion puts it, not where it was
            Player.Step(1);
            GameObject shop = Player.Find("ShopButton");
            Assert.Equal(new Rect(700, 230, 200, 80), shop.GetComponent<GUITexture>().pixelInset);
            // (512, 270) lies inside the button's unscaled rect (x 412 to 612) but outside its
            // scaled one (x 700 to 900), so pressing there leaves it Idle. (800, 270) lies inside
            // the scaled rect and presses it.
            Input.SetMouse(new Vector2(512, 270), true);
            Player.Step(2);
            Assert.Equal(ButtonState.Idle, shop.GetComponent<UIButton>().GetState());
            Input.SetMouse(new Vector2(512, 270), false);
            Player.Step(2);
            Input.SetMouse(new Vector2(800, 270), true);
            Player.Step(2);
            Assert.Equal(ButtonState.Pressed, shop.GetComponent<UIButton>().GetState());
        }
        finally
        {
            // Going back to 1024x768 gives later tests scale 1 with no offset.
            Screen.SetResolution(1024, 768, false);
        }
    }

    [Fact]
    public void FollowerWalksToItsTargetAtTheTargetsSpeedThenNeedsANewOne()
    {
        Run.Start();
        TargetObject a = new GameObject("a").AddComponent<TargetObject>();
        a.transform.position = new Vector3(4, 0, 0);
        a.moveSpeed = 2f;
        TargetObject b = new GameObject("b").AddComponent<TargetObject>();
        TargetFollower follower = new GameObject("follower").AddComponent<TargetFollower>();
        // A follower with no target yet reports that it needs one.
        Assert.True(follower.NeedsNewTarget());

        follower.target = a;
        // Ten steps make one second, so at moveSpeed 2 the follower is 2 units along the 4 to a.
        Player.Step(10); // 1 s
        Assert.Equal(2f, follower.transform.position.x, 3);
        Assert.False(follower.IsAtTarget());
        Assert.False(follower.NeedsNewTarget());

        // After 12 more steps, 2.2 s in all, it has covered the 4 units. It still holds a, so it
        // needs no new target until waitTime has passed.
        Player.Step(12);
        Assert.True(follower.IsAtTarget());
        Assert.False(follower.NeedsNewTarget());
        Player.Wait(follower.waitTime);
        Assert.True(follower.NeedsNewTarget());

        // Assigning b moves a into lastTarget and clears the need. One step later the follower is
        // not yet at b.
        follower.target = b;
        Assert.Same(a, follower.lastTarget);
        Assert.False(follower.NeedsNewTarget());
        Player.Step(1);
        Assert.False(follower.IsAtTarget());
    }
}
