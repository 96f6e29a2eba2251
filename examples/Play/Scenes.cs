// The three scenes, built in code the way Unity would load them from the scene files (which are
// not written): 0 "Loading", 1 "Menu", 2 "GamePlay". Only the game's own scripts and blank parts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Play.Build;

namespace Play
{
    public static class Scenes
    {
        /// <summary>
        /// Layer numbers shared by the prefabs and Register; Register also names layer 12 as
        /// EnemyDie.
        /// </summary>
        public const int Enemy = 8, Slow = 9, FireCreacker = 10, Land = 11;

        public static void Register()
        {
            // Layer names are registered here, before any scene is built, because the prefabs look
            // masks up by name with LayerMask.GetMask.
            Engine.AddLayer(Enemy, "Enemy");
            Engine.AddLayer(Slow, "Slow");
            Engine.AddLayer(FireCreacker, "FireCreacker");
            Engine.AddLayer(Land, "Land");
            Engine.AddLayer(12, "EnemyDie");
            // Scenes are registered by name, and Host loads "Loading" only after this.
            Engine.AddScene("Loading", Loading);
            Engine.AddScene("Menu", Menu);
            Engine.AddScene("GamePlay", GamePlay);
        }

        static void Loading() => Add<AdMobClass>(Obj("AdMobClass"), "idBannerFull", "ca-app-pub-0000000000000000/0000000000");

        static void Menu()
        {
            // The main camera has depth 0 at (0, 0, -50) with orthographic size 5.
            Camera main = Cam("Main Camera", null, 0, 0, 5, 0, "MainCamera");
            // A second camera far up at y 100 with depth -1, below the main camera, so ScreenOf
            // tries the main camera first.
            GameObject viewport = Cam("ViewportCamera", null, 0, 100, 1, -1).gameObject;
            // The view corners at (-6, 4) and (6, -4) are handed to UIViewport together with the
            // main camera.
            Add<UIViewport>(viewport, "sourceCamera", main, "topLeft", Obj("ViewTopLeft", null, -6, 4).transform,
                "bottomRight", Obj("ViewBottomRight", null, 6, -4).transform);
            GameObject title = Obj("Title", null, 0, 4);
            Text(title, "Select a map");
            Add<MeshRenderer>(title);
            Add<LayerTextMesh>(title, "SortLayer", 5);

            GameObject strip = Obj("SwipeMap"), maps = Obj("Maps", strip);
            for (int i = 1; i <= 6; i++)
            {
                // Map buttons are named "1" to "6" and spaced 3 apart, from x 0 to x 15, so "tap
                // 1" taps the first map.
                GameObject map = Obj("" + i, maps, (i - 1) * 3, 0);
                Sprite(map, "MapLocked");
                Box(map, 2, 2);
                // Each map shows a NoStar sprite 1 unit below its centre.
                Sprite(Obj("Star", map, 0, -1), "NoStar");
            }
            // The target marker sits at z -1, in front of the maps.
            GameObject target = Obj("Target", strip, 0, 0, -1);
            Sprite(target);
            Add<Animator>(target);
            // PosLeft at -15 and PosRight at 0 span the strip's width, since six maps 3 apart
            // reach x 15.
            Add<SwipeMap>(Obj("SwipeController"), "speed", 5f, "selectMapObject", strip,
                "posLeft", Obj("PosLeft", null, -15, 0).transform, "posRight", Obj("PosRight", null, 0, 0).transform);
            Add<ControllerSeneBegin>(Obj("ControllerSeneBegin"), "objectTarget", target, "objectSelectMap", maps,
                "spriteMapTarget", Spr("MapTarget"), "spriteMapFinished", Spr("MapFinished"),
                "spriteStar", new[] { Spr("Star1"), Spr("Star2"), Spr("Star3") },
                "positionDisplayTarget", Obj("PositionDisplayTarget").transform, "swipeMap", strip.transform);

            GameObject selectMap = Obj("SelectMap");
            Animator animator = Add<Animator>(selectMap);
            animator.AddEvent("isSelectMap", true, 0.5f, "FinishAnimationSelectMap");
            animator.AddEvent("isClose", true, 0f, "SoundCloseWellCome");
            Add<SetAnimationNextScene>(selectMap);
            // SelectMap and the WellCome curtain each get their own SoundWellCome with the close
            // and open clips.
            Curtain<SoundWellCome>(selectMap);
            GameObject curtain = Obj("WellCome");
            Add<Animator>(curtain).AddEvent(null, true, 0.2f, "SoundOpenWellCome");
            Curtain<SoundWellCome>(curtain);

            GameObject sound = Obj("SoundSceneBegin");
            // Menu music is three 90-second clips, MenuMusic1 to MenuMusic3, with separate sources
            // for single sounds and for music.
            Add<SoundSceneBegin>(sound, "clipMusic", Clips("MenuMusic", 3, 90), "sourceSingle", Source("Single", sound),
                "sourceMusic", Source("Music", sound));

            // The quit popup starts at (0, 12, -5), the same point as PosEnablePobUp. The other
            // point, PosAppearPobUp, is at (0, 0, -5).
            GameObject pobUp = Obj("PobUpQuit", null, 0, 12, -5);
            foreach (var (name, x) in new[] { ("Yes", -1.5f), ("No", 1.5f) })
            {
                // The Yes and No buttons show their own name as text and have a 2 by 1 collider,
                // so "tap Yes" finds them.
                GameObject b = Obj(name, pobUp, x, 0);
                Text(b, name);
                Box(b, 2, 1);
            }
            GameObject play = Obj("ButtonPlay", null, 0, -3.5f);
            Text(play, "Play");
            Box(play, 3, 1);
            Add<ButtonSceneBegin>(Obj("ButtonSceneBegin"), "pobUp", pobUp, "posAppearPobUp", Obj("PosAppearPobUp", null, 0, 0, -5).transform,
                "posEnablePobUp", Obj("PosEnablePobUp", null, 0, 12, -5).transform, "clipButton", Clip("Button"),
                "SelectMap", selectMap, "target", target);
            // Only the Play button is handed to FixPosButton.
            Add<FixPosButton>(Obj("FixPosButton"), "button", new[] { play.transform });
        }

        /// <summary>
        /// The curtain script type is chosen per scene: SoundWellCome in the menu and
        /// SoundWellComeScenePlay in play.
        /// </summary>
        static void Curtain<T>(GameObject go) where T : Component =>
            Add<T>(go, "clipCloseWellCome", Clip("CloseWellCome"), "clipOpenWellCome", Clip("OpenWellCome"));

        static void GamePlay()
        {
            // The game world is seen by the main camera's child CameraZoomMove; the buy bar,
            // turret menu and top buttons by the UI camera (world y 15..25); the settings and
            // end-game panel by the panel camera (world y 35..45).
            Camera main = Cam("Main Camera", null, 0, 0, 4, -3, "MainCamera");
            Add<Animator>(main.gameObject);
            // CameraZoomMove is a child of the main camera, and CameraVibrate a child of
            // CameraZoomMove, both at their parent's origin. Depths run main -3, vibrate -2, zoom
            // -1, panel 1 and buttons 2, so ScreenOf tries the button camera, then the panel
            // camera, then the world cameras.
            Camera zoom = Cam("CameraZoomMove", main.gameObject, 0, 0, 4, -1);
            Camera vibrate = Cam("CameraVibrate", zoom.gameObject, 0, 0, 4, -2, "CameraVibrate");
            Add<Animator>(vibrate.gameObject).AddEvent("isViberate", true, 0.3f, "OffViberate");
            Add<OffCameraViberate>(vibrate.gameObject);
            // Both UI cameras are roots at z -50, at y 20 and y 40.
            Camera ui = Cam("CameraButton", null, 0, 20, 5, 2);
            Camera panelCamera = Cam("CameraPanel", null, 0, 40, 5, 1);

            // The UI root sits at y 20, so its children fall in the button camera's view.
            GameObject uiRoot = Obj("UI", null, 0, 20);
            // The first four labels line up at y 4.5 from x -3 in steps of 2: MapLabel -3, Money
            // -1, Health 1, Wave 3. NextWave sits alone at (0, 3.5).
            var labels = new[] { "MapLabel", "Money", "Health", "Wave", "NextWave" }
                .Select((n, i) => Text(Obj(n, uiRoot, i < 4 ? -3 + 2 * i : 0, i < 4 ? 4.5f : 3.5f))).ToArray();
            GameObject hand = Obj("Hand", uiRoot, active: false);
            Sprite(hand);
            GameObject alarm = Obj("Alarm", uiRoot, 0, 2.5f, active: false), alarmWave = Obj("AlarmNewWave", uiRoot, 0, 2, active: false);

            GameObject[] ghosts = Prefabs.Ghosts();
            // Prices follow the ghost order; the seventh, the air strike, costs 0.
            int[] prices = { 30, 50, 60, 40, 70, 80, 0 };
            GameObject[] buy = new GameObject[7];
            var fireSprites = new List<ButtonFireSprite>();
            for (int i = 0; i < 7; i++)
            {
                // Buy buttons run from x -6 to x 6 in steps of 2, at y -4.2.
                buy[i] = Obj("Button_BuyFireCreacker" + (i + 1), uiRoot, -6 + 2 * i, -4.2f);
                Add<UITexture>(buy[i]);
                // Only the first two buttons get colliders; the rest show a Lock child instead.
                if (i < 2) Box(buy[i], 1.4f, 1.2f);
                else Sprite(Obj("Lock", buy[i]));
                // The seventh button gets no price label and no ButtonFireSprite entry. Percent7
                // takes its price slot at x 6.
                if (i == 6) continue;
                GameObject price = Obj("Price" + (i + 1), uiRoot, -6 + 2 * i, -3.2f);
                Add<UILabel>(price, "text", prices[i] + "$");
                fireSprites.Add(new ButtonFireSprite { buttonBuyFire = buy[i], moneyBuyFireText = price, moneyBuy = prices[i] });
            }
            UILabel percent7 = Add<UILabel>(Obj("Percent7", uiRoot, 6, -3.2f), "text", "0%");
            UIButton[] top = new[] { "ButtonPause", "ButtonFaster", "ButtonWave", "ButtonSetting" }.Select((n, i) =>
            {
                // The top buttons stand at x -7 and y 4.2, 3.0, 1.8 and 0.6.
                GameObject b = Obj(n, uiRoot, -7, 4.2f - 1.2f * i);
                Add<UITexture>(b);
                Box(b, 1, 1);
                return Add<UIButton>(b);
            }).ToArray();

            // The turret menu waits at x 10, the same point as PosMenuEnable; PosMenuAppear is at
            // x 6.5.
            GameObject menu = Obj("MenuButton", uiRoot, 10, 0.5f);
            TextMesh[] menuTexts = new[] { "TurretName", "ButtonSell", "ButtonUpgrade", "ButtonHellFire", "ButtonTargetNearest", "ButtonTargetStrong", "ButtonTargetWeakest" }
                .Select((n, i) =>
                {
                    GameObject b = Obj(n, menu, 0, 3.2f - 0.8f * i);
                    // The first entry, TurretName, is the only one without a collider.
                    if (i > 0) Box(b, 2.4f, 0.7f);
                    return Text(b);
                }).ToArray();

            // The panel: board (its buttons, then the settings group), then the stars; the win
            // firework sits under the first star.
            GameObject panel = Obj("Panel", null, 0, 40, active: false), board = Obj("Board", panel);
            Sprite(board);
            GameObject buttons = Obj("Buttons", board), settings = Obj("Settings", board);
            // Four generic panel buttons run from y 1.5 down to -1.5 at x -2.5. The settings
            // buttons mirror them at x 2.5.
            for (int i = 0; i < 4; i++) PanelButton("PanelButton" + (i + 1), buttons, -2.5f, 1.5f - i);
            TextMesh[] settingTexts = new[] { "Button_SoundNormal", "Button_SoundTrack", "Button_GetMoney", "Button_GetHealth" }
                .Select((n, i) => PanelButton(n, settings, 2.5f, 1.5f - i)).ToArray();
            // Only the money and health buttons get new text; the two sound buttons keep their
            // object names as text.
            settingTexts[2].text = "+120$";
            settingTexts[3].text = "+3 Health";
            GameObject stars = Obj("Stars", panel);
            // The stars start inactive at x -1, 0 and 1, at y 3.
            GameObject[] star = Enumerable.Range(1, 3).Select(i => Obj("Star" + i, stars, i - 2, 3, active: false)).ToArray();
            GameObject firework = Obj("Firework", star[0]);
            Add<Animator>(firework).AddEvent(null, true, 0.1f, "PlayPaticle1");
            // Three 2-second particle systems under the firework, each on its own inactive child.
            Add<PlayPaticle>(firework, "particle1", Fx("Particle1", firework, 2), "particle2", Fx("Particle2", firework, 2), "particle3", Fx("Particle3", firework, 2));

            // Both curtains sit at y 20 and z -10, in front of the UI. The closing one starts
            // inactive and is handed to ButtonGame as wellcomClose.
            GameObject curtainOpen = Obj("WellComeOpen", null, 0, 20, -10);
            Add<Animator>(curtainOpen).AddEvent(null, true, 0.1f, "SoundOpenWellCome");
            Curtain<SoundWellComeScenePlay>(curtainOpen);
            GameObject curtainClose = Obj("WellComeClose", null, 0, 20, -10, active: false);
            Add<Animator>(curtainClose).AddEvent(null, true, 0f, "SoundCloseWellCome");
            Curtain<SoundWellComeScenePlay>(curtainClose);

            GameObject sound = Obj("SoundManager");
            // Four looping sources for the beam turrets, one music source and four single-sound
            // sources, Single1 to Single4.
            Add<SoundManager>(sound, "sourceLoopLaze", Source("LoopLaze", sound, true), "sourceLoopSlow", Source("LoopSlow", sound, true),
                "sourceLoopBurnFire", Source("LoopBurnFire", sound, true), "sourceLoopLight", Source("LoopLight", sound, true),
                "musicSource", Source("Music", sound), "arrSourceSinger", Enumerable.Range(1, 4).Select(i => Source("Single" + i, sound)).ToArray(),
                "clipMusic", Clips("Music", 2, 60), "clipUpLevel", Clip("UpLevel"), "clipUpComplete", Clip("UpComplete"),
                "clipHellFire", Clip("HellFire"), "clipButtonTargetNearest", Clip("TargetNearest"), "clipButtonTargetStrongest", Clip("TargetStrongest"),
                "clipButtonTargetWeakest", Clip("TargetWeakest"), "clipButtonSell", Clip("Sell"),
                "textButtonSoundNormal", settingTexts[0], "textButtonSoundTrack", settingTexts[1]);

            // objectMap holds the six map prefabs Map1 to Map6 built here, and map n brings n + 1
            // waves.
            Add<GameController>(Obj("GameController"), "clipNewWave", Clip("NewWave"), "setMoney", new[] { 0, 100, 120, 150, 200, 250, 400 },
                "timeEndGame", 2f, "clipWin", Clip("Win"), "clipStarWin", Clip("StarWin"), "clipFalse", Clip("False"),
                "objectMap", Enumerable.Range(1, 6).Select(Prefabs.Map).ToArray(), "colorButtonFireNotMoney", new Color(0.4f, 0.4f, 0.4f),
                "youLose", panel, "textGetMoney", settingTexts[2], "textGetHealt", settingTexts[3], "objectAlarm", alarm,
                "alarmNewWaveEnemy", alarmWave, "objHand", hand, "labelMoney", labels[1], "labelHealth", labels[2], "labelWave", labels[3],
                "labelCountTimeNextWave", labels[4], "labelMap", labels[0], "spriteWin", Spr("Win"), "spritePause", Spr("Pause"),
                "spriteYouLose", Spr("YouLose"), "buttonFireSprite", fireSprites);
            // ButtonGame gets the same prices array and the seven buy buttons, with their
            // transforms as the buy positions, plus the ghosts in matching order. panelCamera and
            // ui are passed as cameraButtonFireCreacker and cameraButtonFireCreacker1.
            Add<ButtonGame>(Obj("ButtonGame"), "clipButton", Clip("Button"), "clipButtonBuyFireCracker", Clip("BuyFireCracker"),
                "clipNextWave", Clip("NextWave"), "time100FireCreacker7", 20f, "fireCreackerPrise", prices, "objectOpenBuyFireCreaker", buy,
                "fireCreackerObjectStart", ghosts, "positionBuyFireCreacker", buy.Select(b => b.transform).ToArray(),
                "percentageFireCreacker7", percent7, "cameraButtonFireCreacker", panelCamera, "cameraButtonFireCreacker1", ui,
                "objectFireCreackerParent", Obj("FireCreackers"), "buttonPause", top[0], "buttonFaster", top[1], "buttonWave", top[2],
                "buttonSetting", top[3], "wellcomClose", curtainClose, "colorButtonEndGame", new Color(1, 0.8f, 0),
                "textureUIButton", new TextureUIButton
                {
                    textureUIButtonDefault = new TexttureUIButtonDefault { buttonNewWaveOn = Tex("NewWaveOn"), buttonPauseOn = Tex("PauseOn"), buttonFaster1x = Tex("Faster1x"), buttonSettingOn = Tex("SettingOn") },
                    textureUIButtonClicked = new TexttureUIButtonClicked { buttonNewWaveOff = Tex("NewWaveOff"), buttonPauseOff = Tex("PauseOff"), buttonFaster2x = Tex("Faster2x"), buttonSettingOff = Tex("SettingOff") }
                });
            Add<MenuButtonParameter>(Obj("MenuButtonParameter"), "posMenuButtonAppear", Obj("PosMenuAppear", uiRoot, 6.5f, 0.5f).transform,
                "posMenuButtonEnable", Obj("PosMenuEnable", uiRoot, 10, 0.5f).transform, "speedMoveMenuButton", 20f, "menuButton", menu,
                "textName", menuTexts[0], "textPriseSell", menuTexts[1], "textUpgrade", menuTexts[2], "textHellFire", menuTexts[3],
                "textTargetNearest", menuTexts[4], "textTargetStrongest", menuTexts[5], "textTargetWeak", menuTexts[6],
                "colorTextChose", new Color(1, 0.9f, 0), "colorText", Color.white, "cameraButton", ui, "cameraZoomMove", zoom);
            // CameraController sits on the main camera and gets zoom limits from 2 to 5 and the
            // first buy button's transform.
            Add<CameraController>(main.gameObject, "maxZoomSize", 5f, "minZoomSize", 2f, "objHand", hand, "buttonFireNormal", buy[0].transform,
                "cameraButton", ui.gameObject, "cameraZoom", zoom.gameObject, "cameraVibrate", vibrate.gameObject);
            Add<TestTimeDeltatime>(Obj("TestTimeDeltatime"), "maxTime", 30);
        }

        /// <summary>
        /// Each panel button is a 3 by 0.8 box with a ButtonFlash child, and it shows its own name
        /// until its text is changed.
        /// </summary>
        static TextMesh PanelButton(string name, GameObject parent, float x, float y)
        {
            GameObject b = Obj(name, parent, x, y);
            Box(b, 3, 0.8f);
            Sprite(Obj("Flash", b), "ButtonFlash");
            return Text(b, name);
        }
    }
}
