// Scene 3, "LearnScene": the scripted tutorial (bird, hand, cat, egg, branch) and its panels, as the editor holds them.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

static partial class Scenes
{
    /// <summary>
    /// Builds the tutorial scene: a camera, a disabled game manager, a branch with two fixed catch
    /// points and one perch, and a hidden egg, cat and bird. It adds a small canvas, the tutorial
    /// manager with its panels and buttons, and the hand that drags the cat icon. The bird, cat and
    /// egg start inactive and are handed to the manager.
    /// </summary>
    public static void Learn()
    {
        Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        // Only for its Instance and score message: the tutorial adds its one point by hand, so the round's
        // own score ticking and advertising (Start, Update) stay off.
        Obj("GameManager").AddComponent<GameManager>().enabled = false;

        // The bird lands on the left perch; the hand hangs the cat on the right catch point to balance it.
        var branch = Art("BrancheControll", null, 0, 2.2f).AddComponent<TutorialBrancheControll>();
        branch.Automat = true;
        // Unlike in the round, the catch points are children of the branch, at x = ±2.2 and 0.5
        // below it, so they tilt with it.
        branch.LeftCatCatchpoint = Obj("LeftCatCatchpoint", branch.transform, "LeftCatchPoint").transform;
        branch.LeftCatCatchpoint.localPosition = new Vector3(-2.2f, -0.5f, 0);
        branch.RightCatCatchpoint = Obj("RightCatCatchpoint", branch.transform, "RightCatchPoint").transform;
        branch.RightCatCatchpoint.localPosition = new Vector3(2.2f, -0.5f, 0);
        // One perch at x = -1.3, the same spot as the round's second left perch, is the bird's
        // only seat.
        var perch = Obj("LeftBranche", branch.transform, "LeftBranche").transform;
        perch.localPosition = new Vector3(-1.3f, 0.4f, 0);
        branch.Branches.Add(perch);

        var egg = Art("tutorialEgg").AddComponent<TutorialEgg>();
        egg.gameObject.AddComponent<Animator>();
        // The egg reuses the round's tapped-clip timer, so it needs the Animator added just
        // before.
        egg.gameObject.AddComponent<EggTappedClip>();
        egg.gameObject.SetActive(false);

        var cat = Art("tutorialCat").AddComponent<TutorialCat>();
        cat.gameObject.AddComponent<Collider2D>();
        cat.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        cat._animator = cat.gameObject.AddComponent<Animator>();
        // The cat's mass of 5 equals the bird's.
        cat.Mass = 5;
        cat.NextCatCatchPoint = Obj("NextCatCatchPoint", cat.transform).transform;
        cat.NextCatCatchPoint.localPosition = new Vector3(0, -0.5f, 0);
        cat.gameObject.SetActive(false);

        // The bird starts at (-4, 6). Its spawn point is a separate object moved onto that same
        // spot.
        var bird = Art("tutorialBird", null, -4, 6).AddComponent<TutorialBird>();
        bird.gameObject.AddComponent<Animator>();
        bird.Egg = egg;
        bird.BirdShadow = Art("BirdShadow", bird.transform, 0, -0.4f).transform;
        bird.BirdShadow.gameObject.SetActive(false);
        bird.CanMove = true;
        bird.Mass = 5;
        bird.freeBranche = perch;
        bird.spawnpoint = Obj("spawnpoint").transform;
        bird.spawnpoint.position = bird.transform.position;
        // This bird lays no egg by itself. It knows its perch and the branch, and its chains and
        // drop-cats icon start hidden as in the round.
        bird.MakeEgg = false;
        bird.Chains = Art("Chains", bird.transform);
        bird.Chains.SetActive(false);
        bird.DropCatsIcon = Art("DropCatsIcon", bird.transform, 0, 0.6f).GetComponent<SpriteRenderer>();
        bird.DropCatsIcon.enabled = false;
        bird.brancheControll = branch;
        bird.gameObject.SetActive(false);

        var canvas = Ui("Canvas", null, Screen.width / 2f, Screen.height / 2f);
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        var gui = canvas.gameObject.AddComponent<GameGUIManager>();
        gui.CanvasTransform = canvas;
        gui.CoinsLable = Label("CoinsLable", canvas, "0");
        gui.EggsLable = Label("EggsLable", canvas, "0");
        // The pause button is still made for the GUI manager but stays hidden throughout the
        // tutorial.
        gui.PauseButton = Btn("PauseButton", canvas);
        gui.PauseButton.gameObject.SetActive(false);

        var tm = Obj("TutorialManager").AddComponent<TutorialManager>();
        // Each panel is an image on the canvas, shown or hidden at build time. Only TutPanel
        // starts shown.
        GameObject Panel(string name, bool active)
        {
            var go = Img(name, canvas).gameObject;
            go.SetActive(active);
            return go;
        }
        tm.TutPanel = Panel("TutPanel", true);
        tm.EqualsPanel = Panel("EqualsPanel", false);
        tm.ScoreArrow = Panel("ScoreArrow", false);
        tm.FinishTutorialPanel = Panel("FinishTutorialPanel", false);
        // The four finishing buttons are children of the finish panel, so they appear only with
        // it.
        tm.FinishTutButton = Btn("FinishTutButton", tm.FinishTutorialPanel.transform);
        tm.FinishTutorialG = Btn("FinishTutorialG", tm.FinishTutorialPanel.transform);
        tm.FinishTutorialF = Btn("FinishTutorialF", tm.FinishTutorialPanel.transform);
        tm.RestartTutButton = Btn("RestartTutButton", tm.FinishTutorialPanel.transform);
        tm.SkipTutButton = Btn("SkipTutButton", canvas);
        tm.ResumeTutButton = Btn("ResumeTutButton", canvas);
        tm.ResumeTutButton.gameObject.SetActive(false);
        tm.tutorialBird = bird;
        tm.tutorialCat = cat;
        tm.tutorialEgg = egg;
        // The egg brake timer is a hidden canvas image.
        tm.EggBrakeTimer = Img("EggBrakeTimer", canvas).gameObject.AddComponent<TutorialEggBrakeTimer>();
        tm.EggBrakeTimer.gameObject.SetActive(false);

        // The hand starts mid-screen, shows the cat icon at the bottom and drags it to the right catch point.
        tm.CatImage = Img("CatIcon", canvas);
        // The cat icon sits 200 right of and 540 below the canvas centre.
        tm.CatImage.rectTransform.anchoredPosition = new Vector2(200, -540);
        var hand = Img("Hand", canvas);
        hand.rectTransform.sizeDelta = new Vector2(100, 150);
        tm.HandAnimator = hand.gameObject.AddComponent<Animator>();
        tm.Hand = hand.gameObject.AddComponent<HandController>();
        // The hand moves at 400 from the cat icon to the branch's right catch point. It also holds
        // the branch and the free cat.
        tm.Hand.MoveSpeed = 400;
        tm.Hand.CatIcon = tm.CatImage.transform;
        tm.Hand.Branche = branch.RightCatCatchpoint;
        tm.Hand.brancheControll = branch;
        tm.Hand.freeCat = cat.transform;
    }
}
