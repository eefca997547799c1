/*
 * Drives the VBook player end to end through VBookPlayerScene. It either sends command strings
 * naming a component, a method and any arguments, or calls components obtained with Find. A
 * command's reply is the rendered screen text, and when the method returns a value, the reply
 * starts with a "=> value" line. Each test gets fresh data and books folders from its fields. The
 * constructor packs a four-scene book, tale, whose scenes differ in media, rotation, movement and
 * info points, so each setting can be traced to the screen. A book's scene position is kept in
 * PlayerPrefs under its id, which links the browser, navigation and reopening tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Priralio.VBook;
using Priralio.VBook.Player;
using UnityEngine;
using Xunit;

namespace Priralio.Tests
{
    /// <summary>
    /// The VBook jobs, run on the player's scene as the start builds it.
    /// </summary>
    public class VBookPlayerTests
    {
        /// <summary>
        /// Folder where opened books are unpacked; the browser and quit tests look inside it for
        /// the book's copy.
        /// </summary>
        private readonly string data = TestFiles.NewDataFolder();
        /// <summary>
        /// Folder of packed books; the browser test points the saved file path at it.
        /// </summary>
        private readonly string books = TestFiles.NewFolder();
        /// <summary>
        /// Path of the packed tale book built by the constructor.
        /// </summary>
        private readonly string tale;

        public VBookPlayerTests()
        {
            // Media placed beside the book instead of inside it; scene 4 refers to these files by
            // absolute path.
            string outside = Path.Combine(books, "outside");
            File.WriteAllBytes(outside + ".jpg", TestFiles.Jpeg(30, 30));
            File.WriteAllBytes(outside + ".mp3", TestFiles.Mp3(10));
            // Builds one scene's JSON. An empty narration or music path results in "no clip" for
            // that scene, and points is inserted as-is into the infoPoints array.
            string Scene(int number, string title, string image, bool rotating, bool movement, string narration, string music, string points) =>
                $$"""
                { "sceneNumber": {{number}}, "sceneTitle": "{{title}}", "image360Path": "{{image}}", "isRotating": {{(rotating ? "true" : "false")}},
                  "avatarMovement": {{(movement ? "true" : "false")}}, "sceneText": { "sceneText": "Text {{number}}.", "audioBookPath": "{{narration}}" },
                  "sceneMusic": { "musicPath": "{{music}}" }, "infoPoints": [{{points}}] }
                """;
            // Scene 1 rotates, has no movement, has narration and music, and declares three
            // points. Scene 2 is still, allows movement, has no audio and has one picture. Scene 3
            // uses a .png panorama and .wav narration. Scene 4 uses only the files outside the
            // book.
            string structure = $$"""
                { "vbookID": "tale-1", "vbookTitle": "Tale", "maxSceneNumber": 4, "data": { "vbookScenes": [
                {{Scene(1, "Forest", "tale/scene1.jpg", true, false, "tale/narration.mp3", "tale/music.mp3",
                    """
                    { "position": { "x": 0, "y": 0, "z": 5 }, "multimediaPath": "tale/pic.jpg" },
                    { "position": { "x": 3, "y": 1, "z": 0 }, "multimediaPath": "tale/clip.mp4" },
                    { "position": { "x": 0, "y": 2, "z": 0 }, "multimediaPath": "tale/note.png" }
                    """)}},
                {{Scene(2, "River", "tale/scene2.jpg", false, true, "", "", """{ "position": { "x": -4, "y": 0, "z": 0 }, "multimediaPath": "tale/pic.jpg" }""")}},
                {{Scene(3, "Meadow", "tale/scene3.png", false, false, "tale/narration.wav", "", "")}},
                {{Scene(4, "Castle", outside + ".jpg", false, false, "", outside + ".mp3", "")}} ] } }
                """;
            // The same bytes serve as narration.mp3 and narration.wav, so scene 1's and scene 3's
            // narration differ only by extension.
            byte[] narration = TestFiles.Mp3(100);
            // scene3.png and note.png hold JPEG data under a .png name.
            tale = TestFiles.Book(books, "tale", structure, ("scene1.jpg", TestFiles.Jpeg(64, 32)), ("scene2.jpg", TestFiles.Jpeg(80, 40)),
                ("scene3.png", TestFiles.Jpeg(40, 20)), ("pic.jpg", TestFiles.Jpeg(16, 8)), ("clip.mp4", new byte[8]), ("note.png", TestFiles.Jpeg(8, 8)),
                ("narration.mp3", narration), ("narration.wav", narration), ("music.mp3", TestFiles.Mp3(50)));
        }

        private VBookPlayerScene OpenTale()
        {
            var scene = new VBookPlayerScene();
            // Opens the book directly by path, skipping the file browser.
            scene.Execute("VBOStateHandler InitializeVBO " + tale);
            return scene;
        }

        [Fact]
        public void PickingABookInTheBrowserOpensItAtItsSavedScene()
        {
            var scene = new VBookPlayerScene();
            // The browser starts in the saved filePath folder. The saved index 1 for tale-1 makes
            // the book open at its second scene, River.
            PlayerPrefs.SetString("filePath", books);
            PlayerPrefs.SetInt("tale-1", 1);
            // The browser reads the chosen file name from standard input.
            Console.SetIn(new StringReader("tale.vbo\n"));

            string screen = scene.Execute("FileBrowserStateHandler OpenFileBrowser");

            Assert.Contains("Book: Tale | Scene: River | 2/4", screen);
            Assert.Contains("Text 2.", screen);
            // Opening unpacks the book into the data folder, including its structure file.
            Assert.True(File.Exists(Path.Combine(data, "tale", "_VboStructure.json")));
        }

        [Fact]
        public void OpeningIgnoresAnEmptyPathACancelTheSameBookAndABookWithoutStructure()
        {
            var scene = new VBookPlayerScene();
            ((VBOStateHandler)scene.Find("VBOStateHandler")).InitializeVBO("");
            Console.SetIn(new StringReader("\n"));
            scene.Execute("FileBrowserStateHandler OpenFileBrowser");
            Assert.Contains("=> False", scene.Execute("FileStateHandler IsVboSelected"));

            scene.Execute("VBOStateHandler InitializeVBO " + tale);
            // NextScene saves index 1 for this book. If reopening the same path reloaded it, the
            // book would open at River, so seeing Forest shows the reopen was ignored.
            scene.Execute("SceneStateHandler NextScene");
            scene.Execute("SceneStateHandler InitialScene");
            Assert.Contains("Scene: Forest | 1/4", scene.Execute("VBOStateHandler InitializeVBO " + tale));

            // A book packed with no structure leaves the open tale on screen.
            string empty = TestFiles.Book(books, "empty", null, ("scene1.jpg", TestFiles.Jpeg(8, 8)));
            Assert.Contains("Book: Tale | Scene: Forest | 1/4", scene.Execute("VBOStateHandler InitializeVBO " + empty));
        }

        [Fact]
        public void EachSceneShowsItsTextPanoramaAudioInputAndInfoPoints()
        {
            // Text starts at size 36 with the scroll at 0, and the panorama reports the 64x32
            // image's size.
            string first = OpenTale().Screen();
            Assert.Contains("Text (size 36, scroll 0, canvas shown): Text 1.", first);
            Assert.Contains("Panorama: 64x32, rotating", first);
            // Clip lengths grow with the argument given to Mp3: 100 gives 2.61 s and 50 gives 1.31
            // s.
            Assert.Contains("Narration: 2.61 s at 0.00 s, not playing | Music: 1.31 s", first);
            // Three points are declared, but the note.png point is not among those shown.
            Assert.Contains("Info points: 2", first);
            // Each point faces along its position from the origin, normalized: (3,1,0)/√10 ≈
            // (0.95, 0.32, 0). A picture point reports its image's size.
            Assert.Contains("picture 16x8 at (0.00, 0.00, 5.00) facing (0.00, 0.00, 1.00)", first);
            // A video point shows the path of its file inside the unpacked copy.
            Assert.Contains($"video {Path.Combine(data, "tale", "clip.mp4")} at (3.00, 1.00, 0.00) facing (0.95, 0.32, 0.00)", first);
            // avatarMovement false in scene 1 keeps locomotion input disabled and the movement
            // button off.
            Assert.Contains("Locomotion input: disabled", first);
            Assert.Contains("movement off", first);
        }

        [Fact]
        public void ASceneChangeReplacesTheViewsAndIgnoresUnsupportedOrOutsideMedia()
        {
            var scene = OpenTale();
            // The info point container is private, so reflection is used to read it and keep the
            // first point's material from scene 1.
            var points = (Transform)typeof(VBookPlayerScene).GetField("infoPoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
            Material picture = points.GetChild(0).GetComponentInChildren<Renderer>().material;
            string second = scene.Execute("SceneStateHandler NextScene");
            // Destroyed Unity objects convert to false, so this passes only if neither the old
            // material nor its texture remains after the change.
            Assert.False(picture || picture.mainTexture);
            Assert.Contains("Book: Tale | Scene: River | 2/4", second);
            Assert.Contains("Panorama: 80x40, still", second);
            Assert.Contains("Narration: no clip | Music: no clip", second);
            // The text pins a single point, at (-4,0,0), facing (-1,0,0).
            Assert.Contains("Info points: 1\n  picture 16x8 at (-4.00, 0.00, 0.00) facing (-1.00, 0.00, 0.00)", second);
            Assert.Contains("Locomotion input: enabled", second);
            Assert.Contains("movement on", second);

            // Scene 3's .png panorama and .wav narration are not used, so the earlier 80x40 image
            // stays.
            string third = scene.Execute("SceneStateHandler NextScene");
            Assert.Contains("Panorama: 80x40", third);
            Assert.Contains("Narration: no clip", third);
            // Scene 4's files lie outside the book, so its panorama and music are not loaded
            // either.
            string fourth = scene.Execute("SceneStateHandler NextScene");
            Assert.Contains("Scene: Castle | 4/4", fourth);
            Assert.Contains("Panorama: 80x40", fourth);
            Assert.Contains("Music: no clip", fourth);
        }

        [Fact]
        public void VideoPointsSpawnOnceEachPastAFailedVideoAndQuickSceneChanges()
        {
            // Builds info points that have only a video path and no position.
            string Points(params string[] files) => string.Join(", ", files.Select(file => $$"""{ "multimediaPath": "walk/{{file}}" }"""));
            // missing.mp4 has no file in the book, so one of scene 1's three videos cannot load.
            string walk = TestFiles.Book(books, "walk", $$"""
                { "vbookID": "walk-1", "data": { "vbookScenes": [ { "infoPoints": [{{Points("a.mp4", "missing.mp4", "b.mp4")}}] }, { "infoPoints": [{{Points("c.mp4", "d.mp4")}}] } ] } }
                """, ("a.mp4", new byte[8]), ("b.mp4", new byte[8]), ("c.mp4", new byte[8]), ("d.mp4", new byte[8]));
            var scene = new VBookPlayerScene();
            // The newline after the count pins it at exactly three.
            Assert.Contains("Info points: 3\n", scene.Execute("VBOStateHandler InitializeVBO " + walk));
            var navigation = (SceneStateHandler)scene.Find("SceneStateHandler");
            // Going forward and back with no frames in between still shows exactly three points
            // and leaves no pending operation.
            navigation.NextScene();
            navigation.PreviousScene();
            // IsLastScene is called here only to get the screen text.
            Assert.Contains("Info points: 3\n", scene.Execute("SceneStateHandler IsLastScene"));
            Assert.Equal(0, Engine.PendingOperations);
        }

        [Fact]
        public void NavigationStopsAtTheEndsSavesNextAndPreviousAndResumesAfterARestart()
        {
            var scene = OpenTale();
            // Previous at the first scene stays at 1/4.
            Assert.Contains("1/4", scene.Execute("SceneStateHandler PreviousScene"));
            Assert.Contains("=> False", scene.Execute("SceneStateHandler IsLastScene"));
            scene.Execute("SceneStateHandler NextScene");
            scene.Execute("SceneStateHandler NextScene");
            scene.Execute("SceneStateHandler NextScene");
            // Next at the last scene stays at 4/4.
            Assert.Contains("4/4", scene.Execute("SceneStateHandler NextScene"));
            Assert.Contains("=> True", scene.Execute("SceneStateHandler IsLastScene"));
            Assert.Contains("3/4", scene.Execute("SceneStateHandler PreviousScene"));
            Assert.Contains("1/4", scene.Execute("SceneStateHandler InitialScene"));
            // The saved value is the zero-based index from the last Next or Previous, so 3/4 gives
            // 2; InitialScene did not overwrite it.
            Assert.Equal(2, PlayerPrefs.GetInt("tale-1"));

            // After closing, reopening the book resumes at the saved third scene.
            scene.Execute("ApplicationCloser CloseApplication");
            Assert.Contains("Scene: Meadow | 3/4", OpenTale().Screen());
        }

        [Fact]
        public void SceneRequestsStayUntilReset()
        {
            var scene = new VBookPlayerScene();
            // Each request is a flag that stays set while the others are set, until
            // ResetSceneRequests clears all three.
            scene.Execute("SceneStateHandler RequireNextScene");
            scene.Execute("SceneStateHandler RequirePreviousScene");
            scene.Execute("SceneStateHandler RequireInitialScene");
            Assert.Contains("=> True", scene.Execute("SceneStateHandler IsNextSceneRequested"));
            Assert.Contains("=> True", scene.Execute("SceneStateHandler IsPreviousSceneRequested"));
            Assert.Contains("=> True", scene.Execute("SceneStateHandler IsInitialSceneRequested"));
            scene.Execute("SceneStateHandler ResetSceneRequests");
            Assert.Contains("=> False", scene.Execute("SceneStateHandler IsNextSceneRequested"));
            Assert.Contains("=> False", scene.Execute("SceneStateHandler IsPreviousSceneRequested"));
            Assert.Contains("=> False", scene.Execute("SceneStateHandler IsInitialSceneRequested"));
        }

        [Fact]
        public void AudioPlaysToItsEndRestartsFromTheBeginningAndPauses()
        {
            var scene = OpenTale();
            var audio = (AudioStateHandler)scene.Find("AudioStateHandler");
            Assert.False(audio.HasAudiobookEnded());
            audio.PlayAudiobook();
            // RunUntil runs frames until the clip ends, and returns false if it never does.
            Assert.True(Engine.RunUntil(audio.HasAudiobookEnded));
            audio.PlayMusic();
            Assert.True(Engine.RunUntil(audio.HasMusicEnded));
            // Playing again after the end restarts at 0.00 s.
            audio.PlayAudiobook();
            audio.PlayMusic();
            Assert.Contains("Narration: 2.61 s at 0.00 s, playing | Music: 1.31 s at 0.00 s, playing", scene.Screen());
            scene.Execute("AudioStateHandler PauseAudiobook");
            string paused = scene.Execute("AudioStateHandler PauseMusic");
            // Pausing leaves the position below one second and stops playback.
            Assert.Matches(@"Narration: 2\.61 s at 0\.\d\d s, not playing \| Music: 1\.31 s at 0\.\d\d s, not playing", paused);

            // Scene 2 has no clips, so playing there does not report an end.
            scene.Execute("SceneStateHandler NextScene");
            audio.PlayAudiobook();
            audio.PlayMusic();
            Assert.False(audio.HasAudiobookEnded() || audio.HasMusicEnded());
        }

        [Fact]
        public void AudioFlagsFollowTogglesAndSetters()
        {
            // The flags work with no book loaded: the toggles flip them, and the setters set them
            // outright.
            var audio = (AudioStateHandler)new VBookPlayerScene().Find("AudioStateHandler");
            audio.AudiobookToggle();
            audio.MusicToogle();
            Assert.True(audio.IsAudiobookPlaying() && audio.IsMusicPlaying());
            audio.AudiobookToggle();
            audio.MusicToogle();
            Assert.False(audio.IsAudiobookPlaying() || audio.IsMusicPlaying());
            audio.SetAudiobookState(true);
            audio.SetMusicState(true);
            Assert.True(audio.IsAudiobookPlaying() && audio.IsMusicPlaying());
        }

        [Fact]
        public void UiStateFollowsCommandsAndSceneSettings()
        {
            var scene = OpenTale();
            // Disabling the buttons leaves the quit button on.
            Assert.Contains("Buttons: next off, previous off, first off, reader off, open off, quit on", scene.Execute("UIStateHandler DisableButtons"));
            Assert.Contains("Buttons: next on, previous on, first on, reader on, open on", scene.Execute("UIStateHandler EnableButtons"));
            // SetAudiobookButtonState overrides the button. SetAudiobookButtonOnSceneSettings then
            // turns it back on for scene 1, which has narration.
            Assert.Contains("narration off", scene.Execute("UIStateHandler SetAudiobookButtonState false"));
            scene.Execute("UIStateHandler SetAudiobookButtonOnSceneSettings");
            Assert.Contains("narration on, music on, movement off", scene.Execute("UIStateHandler SetMusicButtonOnSceneSettings"));
            // Scene 2 has no narration or music but allows movement, and all three buttons follow.
            scene.Execute("SceneStateHandler NextScene");
            scene.Execute("UIStateHandler SetAudiobookButtonOnSceneSettings");
            scene.Execute("UIStateHandler SetMovementButtonOnSceneSettings");
            Assert.Contains("narration off, music off, movement on", scene.Execute("UIStateHandler SetMusicButtonOnSceneSettings"));

            scene.Execute("UIStateHandler SetReaderImageToggle true");
            scene.Execute("UIStateHandler SetAudiobookImageState true");
            scene.Execute("UIStateHandler SetMusicImageState true");
            // Each icon takes the active image when set true and the initial image when set false.
            Assert.Contains("Icons: reader active, narration active, music active, movement active", scene.Execute("UIStateHandler SetMovementImageState true"));
            Assert.Contains("movement initial", scene.Execute("UIStateHandler SetMovementImageState false"));

            Assert.Contains("canvas hidden", scene.Execute("UIStateHandler SetTextCanvasState false"));
            // Resetting puts the scroll at 1, where the shown text started at 0.
            Assert.Contains("scroll 1,", scene.Execute("UIStateHandler ResetScrollbarPosition"));
        }

        [Fact]
        public void PlayerInputFollowsCommandsAndTheScene()
        {
            var scene = OpenTale();
            Assert.Contains("Locomotion input: enabled", scene.Execute("InputStateHandler EnablePlayerInput"));
            // Scene settings override the manual enable, because scene 1 has no movement.
            Assert.Contains("Locomotion input: disabled", scene.Execute("InputStateHandler SetPlayerInputOnSceneSettings"));
            scene.Execute("SceneStateHandler NextScene");
            Assert.Contains("Locomotion input: disabled", scene.Execute("InputStateHandler DisablePlayerInput"));
            Assert.Contains("Locomotion input: enabled", scene.Execute("InputStateHandler SetPlayerInputOnSceneSettings"));
        }

        [Fact]
        public void TextSizeChangesByTheStep()
        {
            var scene = new VBookPlayerScene();
            // The size changes in steps of 2 from the default 36: up to 38, then two steps down to
            // 34.
            Assert.Contains("Text (size 38,", scene.Execute("TextResizer IncreaseTextSize"));
            scene.Execute("TextResizer DecreaseTextSize");
            Assert.Contains("Text (size 34,", scene.Execute("TextResizer DecreaseTextSize"));
        }

        [Fact]
        public void FileStateReportsNoQuickPathAndEachNewBookOnce()
        {
            var scene = new VBookPlayerScene();
            Assert.Contains("=> False", scene.Execute("FileStateHandler IsQuickPathPresent"));
            // With no quick path the returned value is empty, so the reply begins with "=> " and a
            // newline.
            Assert.StartsWith("=> \n", scene.Execute("FileStateHandler GetQuickPath"));
            Assert.Contains("=> False", scene.Execute("FileStateHandler IsVboPathChanged"));
            scene.Execute("VBOStateHandler InitializeVBO " + tale);
            Assert.Contains("=> True", scene.Execute("FileStateHandler IsVboSelected"));
            // The change is reported once per new book, so the next check is false.
            Assert.Contains("=> True", scene.Execute("FileStateHandler IsVboPathChanged"));
            Assert.Contains("=> False", scene.Execute("FileStateHandler IsVboPathChanged"));
        }

        [Fact]
        public void FileBrowserFlagToggles()
        {
            var scene = new VBookPlayerScene();
            scene.Execute("FileBrowserStateHandler CloseFileBrowser");
            // The two replies are joined, so the check finds True in either one after toggling
            // from closed.
            Assert.Contains("=> True", scene.Execute("FileBrowserStateHandler ToggleFileBrowser") + scene.Execute("FileBrowserStateHandler IsFileBrowserOpen"));
            scene.Execute("FileBrowserStateHandler ToggleFileBrowser");
            Assert.Contains("=> False", scene.Execute("FileBrowserStateHandler IsFileBrowserOpen"));
            scene.Execute("FileBrowserStateHandler SetFileBrowser true");
            Assert.Contains("=> True", scene.Execute("FileBrowserStateHandler IsFileBrowserOpen"));
        }

        [Fact]
        public void QuittingRemovesTheBooksCopyAndEndsThePlayer()
        {
            var scene = OpenTale();
            scene.Execute("ApplicationCloser CloseApplication");
            // Closing ends the player and deletes both the unpacked folder and the tale.vbo copy
            // in the data folder.
            Assert.True(Engine.HasQuit);
            Assert.False(Directory.Exists(Path.Combine(data, "tale")));
            Assert.False(File.Exists(Path.Combine(data, "tale.vbo")));
        }
    }
}
