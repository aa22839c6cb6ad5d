/*
 * Runs the menu's timed transitions as generator state machines that Unity steps as coroutines,
 * each acting on the MenuLogic held in self_. The MoveNext methods switch on _state: the default
 * branch runs the first leg, Yield or YieldDefault stores the state to resume at and hands back a
 * wait (or null, for one frame), and state 1 ends the run by returning false. The
 * camera-transition generators and the elevator share the static MenuLogic.isBusy. When a tutorial
 * is required, a generator sets that flag, spawns the tutorial prefab and polls the flag every
 * frame until it clears. Only then does it bring the panels in and store the tutorial flag through
 * P31Prefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

public partial class MenuLogic : MonoBehaviour
{
    internal sealed partial class ElevatorGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Three legs. The default branch picks the next car and spawns it. State 2 groups
            /// everything under elevatorDummy once a frame has passed. The loop after the switch
            /// slides the dummy, one Lerp step per frame, and then tidies up the scene.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    // State 1 is only reached after the tidy-up has finished, so a further
                    // MoveNext call does nothing.
                    case 1:
                        return false;
                    case 2:
                        // Parenting the three elevator pieces and both cars to elevatorDummy lets
                        // one position change per frame move them all together.
                        i = 0;
                        for (; i < self_.elevator.Length; i++) self_.elevator[i].parent = self_.elevatorDummy;
                        self_.loadedCars[0].parent = self_.elevatorDummy;
                        self_.loadedCars[1].parent = self_.elevatorDummy;
                        self_.carName.Text = GameManager.carDisplayName[self_.currentCar];
                        // Lerp needs a fixed start point. progress is reset to 0 so the slide
                        // always begins exactly at startPosition.
                        startPosition = self_.elevatorDummy.position;
                        progress = 0;
                        break;
                    // State 3 resumes a frame of the slide. It falls through to the progress check
                    // below with startPosition and destination unchanged.
                    case 3:
                        break;
                    default:
                        {
                            // Both flags stay set until the tidy-up at the end. Any code that
                            // polls MenuLogic.isBusy waits for the whole ride.
                            self_.isElevating = true;
                            MenuLogic.isBusy = true;
                            destination = default(Vector3);
                            // With dir == 0, the elevator travels towards elevatorFloorReset[0]
                            // and steps forward through carResourceName. Any other value travels
                            // towards elevatorFloorReset[2] and steps back.
                            if (dir == 0)
                            {
                                destination = self_.elevatorFloorReset[0];
                                self_.currentCar = self_.currentCar + 1;
                                // The car index wraps forward. With 5 names, currentCar 4 becomes
                                // 5 and resets to 0.
                                if (self_.currentCar >= self_.carResourceName.Length) self_.currentCar = 0;
                                // The incoming car is always held in slot 1 of loadedCars while
                                // slot 0 holds the car on show. The two slots are swapped once the
                                // move is done.
                                self_.loadedCars[1] = UnityEngine.Object.Instantiate(Resources.Load(self_.carResourceName[self_.currentCar], typeof(Transform))) as UnityEngine.Transform;
                                self_.loadedCars[1].position = self_.elevatorFloorReset[2];
                                // The spawned car is raised by spawnOffset above the floor point,
                                // keeping its x and z. For example, a floor y of 10 with an offset
                                // of 0.5 places it at y 10.5.
                                nextCarY = self_.loadedCars[1].position.y + self_.spawnOffset;
                                nextCarPosition = self_.loadedCars[1].position;
                                nextCarPosition.y = nextCarY;
                                self_.loadedCars[1].position = nextCarPosition;
                            }
                            else
                            {
                                // The mirror case: the elevator heads for elevatorFloorReset[2]
                                // and the new car appears at elevatorFloorReset[0].
                                destination = self_.elevatorFloorReset[2];
                                self_.currentCar = self_.currentCar - 1;
                                // The car index wraps backward. With 5 names, currentCar 0 becomes
                                // -1 and is set to 4.
                                if (self_.currentCar < 0) self_.currentCar = self_.carResourceName.Length - 1;
                                self_.loadedCars[1] = UnityEngine.Object.Instantiate(Resources.Load(self_.carResourceName[self_.currentCar], typeof(Transform))) as UnityEngine.Transform;
                                self_.loadedCars[1].position = self_.elevatorFloorReset[0];
                                previousCarY = self_.loadedCars[1].position.y + self_.spawnOffset;
                                previousCarPosition = self_.loadedCars[1].position;
                                previousCarPosition.y = previousCarY;
                                self_.loadedCars[1].position = previousCarPosition;
                            }
                            // Yields one frame before the new car and the elevator are parented in
                            // state 2.
                            return YieldDefault(2);
                        }
                }
                // The slide stops once progress reaches 0.99 or doubleMove is set. In either case
                // the dummy is snapped to destination below, so an early stop still ends in place.
                if (!(progress >= 0.99f) && !self_.doubleMove)
                {
                    // progress grows by elevatorSpeed per second. At a speed of 2 and 60 frames
                    // per second it rises by about 0.033 a frame, so the slide takes roughly 30
                    // frames.
                    progress += Time.deltaTime * self_.elevatorSpeed;
                    self_.elevatorDummy.position = Vector3.Lerp(startPosition, destination, progress);
                    return YieldDefault(3);
                }
                print("Move completed");
                // The snap covers the last step that the 0.99 cut-off leaves out.
                self_.elevatorDummy.position = destination;
                self_.syncPips();
                self_.checkLockButtons(true);
                // Everything is unparented before the dummy is moved back to the middle floor
                // point. Without this, the reset would drag the elevator and the cars back with
                // it.
                i = 0;
                for (; i < self_.elevator.Length; i++) self_.elevator[i].parent = null;
                self_.loadedCars[0].parent = null;
                self_.loadedCars[1].parent = null;
                self_.elevatorDummy.position = self_.elevatorFloorReset[1];
                swap = null;
                // elevator is kept in floor order. For dir == 0, the piece in slot 0 moves to
                // floor point 2 and the array rotates left, so a, b, c becomes b, c, a.
                if (dir == 0)
                {
                    self_.elevator[0].position = self_.elevatorFloorReset[2];
                    swap = self_.elevator[0];
                    self_.elevator[0] = self_.elevator[1];
                    self_.elevator[1] = self_.elevator[2];
                    self_.elevator[2] = swap;
                }
                else
                {
                    // For the other direction, the piece in slot 2 moves to floor point 0 and the
                    // array rotates right, so a, b, c becomes c, a, b.
                    self_.elevator[2].position = self_.elevatorFloorReset[0];
                    swap = self_.elevator[0];
                    self_.elevator[0] = self_.elevator[2];
                    self_.elevator[2] = self_.elevator[1];
                    self_.elevator[1] = swap;
                }
                // After the swap, slot 0 holds the new car on show and slot 1 holds the old car,
                // which is destroyed at once.
                swap = self_.loadedCars[0];
                self_.loadedCars[0] = self_.loadedCars[1];
                self_.loadedCars[1] = swap;
                UnityEngine.Object.Destroy(self_.loadedCars[1].gameObject);
                System.GC.Collect();
                // The chosen car index is stored under careerCar so it survives a restart.
                P31Prefs.SetInt("careerCar", self_.currentCar);
                MenuLogic.isBusy = false;
                self_.isElevating = false;
                // doubleMove is cleared here, so a flag set during this ride cuts short only this
                // ride.
                self_.doubleMove = false;
                YieldDefault(1);
                return false;
            }
        }
    }

    [System.Serializable]
    internal sealed class ShowCareerMenuGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal bool requireTute;

        internal MenuLogic self_;

        /// <summary>
        /// Stores the arguments. Each GetEnumerator call copies them into a new Enumerator, so
        /// every run starts from the default state.
        /// </summary>
        public ShowCareerMenuGenerator(bool requireTute, MenuLogic self_)
        {
            this.requireTute = requireTute;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        requireTute, self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal bool requireTute;

            internal MenuLogic self_;

            public Enumerator(bool requireTute, MenuLogic self_)
            {
                this.requireTute = requireTute;
                this.self_ = self_;
            }

            /// <summary>
            /// Two routes. Without a tutorial, panels and text are scheduled against the length of
            /// the Start-To-Car clip, followed by a 2 second wait and a lock check. With a
            /// tutorial, the clip is played, the tutorial is spawned and everything is shown at
            /// once after isBusy clears.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The tutorial prefab is spawned only after the Start-To-Car clip has
                        // played in full.
                        UnityEngine.Object.Instantiate(Resources.Load("tutorial_Career", typeof(Transform)));
                        break;
                    case 3:
                        break;
                    // Runs 2 seconds after the non-tutorial route starts. It shows the lock
                    // overlay and unlock text when unlockText is set, and the lock overlay alone
                    // when leaveLocked is set.
                    case 4:
                        if (self_.unlockText)
                        {
                            self_.textUnlockInCareer.active = true;
                            self_.genericLock.active = true;
                        }
                        if (self_.leaveLocked) self_.genericLock.active = true;
                        YieldDefault(1);
                        return false;
                    default:
                        {
                            Debug.Log(RuntimeServices.op_Addition("requires Tute ", requireTute));
                            // In the tutorial route, isBusy stays set until something else clears
                            // it. Until then the loop after the switch yields every frame.
                            if (requireTute)
                            {
                                MenuLogic.isBusy = true;
                                self_.mainCamera.animation.Rewind("Start-To-Car");
                                self_.mainCamera.animation["Start-To-Car"].speed = 1f;
                                self_.mainCamera.animation.Play("Start-To-Car");
                                return Yield(2, new WaitForSeconds(self_.mainCamera.animation["Start-To-Car"].length));
                            }
                            // The GUI is locked for the whole clip. Panels and text are timed to
                            // arrive 0.2 seconds before it ends: with a 2 second clip, they come
                            // in at 1.8 seconds.
                            self_.StartCoroutine_Auto(self_.lockGui(self_.mainCamera.animation["Start-To-Car"].length));
                            self_.carPerformancePanel.Invoke("BringIn", self_.mainCamera.animation["Start-To-Car"].length - 0.2f);
                            self_.carSelectPanel.Invoke("BringIn", self_.mainCamera.animation["Start-To-Car"].length - 0.2f);
                            // Upgrade levels are loaded for currentCar. The stats display is then
                            // started both near the end of the clip and at 0.4 seconds.
                            self_.GetUpgradeLevelsForCar(self_.currentCar);
                            self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.careerTextContainer, true, self_.mainCamera.animation["Start-To-Car"].length - 0.2f));
                            self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.cashTextContainer, true, self_.mainCamera.animation["Start-To-Car"].length - 0.2f));
                            self_.StartCoroutine_Auto(self_.UpdateStatsDisplayForCar(self_.currentCar, self_.mainCamera.animation["Start-To-Car"].length - 0.199999f));
                            self_.GetUpgradeLevelsForCar(self_.currentCar);
                            self_.StartCoroutine_Auto(self_.UpdateStatsDisplayForCar(self_.currentCar, 0.4f));
                            // The clip is rewound before it is played at normal speed, so it
                            // always runs from its first frame even if it ran before.
                            self_.mainCamera.animation.Rewind("Start-To-Car");
                            self_.mainCamera.animation["Start-To-Car"].speed = 1f;
                            self_.mainCamera.animation.Play("Start-To-Car");
                            self_.StartCoroutine_Auto(self_.syncPips(self_.mainCamera.animation["Start-To-Car"].length - 0.19f));
                            return Yield(4, new WaitForSeconds(2f));
                        }
                }
                // Polls the static isBusy flag once per frame through state 3. The tutorial route
                // goes no further until the flag is false.
                if (MenuLogic.isBusy)
                {
                    return YieldDefault(3);
                }
                // A delay of 0 shows the career and cash text and brings in both panels straight
                // away, since the camera is already in place.
                self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.careerTextContainer, true, 0));
                self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.cashTextContainer, true, 0));
                self_.carPerformancePanel.Invoke("BringIn", 0);
                self_.carSelectPanel.Invoke("BringIn", 0);
                self_.GetUpgradeLevelsForCar(self_.currentCar);
                self_.StartCoroutine_Auto(self_.UpdateStatsDisplayForCar(self_.currentCar, 0));
                // Marks the career tutorial as seen. Later visits pass requireTute based on it.
                P31Prefs.SetInt("tutorialCareer", 1);
                self_.syncPips();
                YieldDefault(1);
                return false;
            }
        }
    }

    [System.Serializable]
    internal sealed class ColdStartFeedbackGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal MenuLogic self_;

        public ColdStartFeedbackGenerator(MenuLogic self_)
        {
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new Enumerator(
                        self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
        {
            internal MenuLogic self_;

            public Enumerator(MenuLogic self_)
            {
                this.self_ = self_;
            }

            /// <summary>
            /// Opens the multiplayer menu from the start screen, plays the camera move and waits
            /// for the nested WaitForCamera coroutine. Once it finishes, the facilitator is flagged
            /// as being on the multiplayer menu.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    // Reached only after the WaitForCamera coroutine has finished, because Unity
                    // resumes a coroutine that yields another coroutine only when the inner one
                    // ends.
                    case 2:
                        self_.mmrGameCenterFacilitator.OnMultiplayerMenu = true;
                        YieldDefault(1);
                        return false;
                    default:
                        {
                            Debug.Log("gotoColdStartFeedback");
                            // This coroutine is started by name, so StopCoroutine with the same
                            // string can stop it.
                            self_.StartCoroutine("UpdateLoginPanelButtonStatus");
                            self_.mainMenu_LaunchAtMultiplayer = true;
                            self_.multiplayerMenuObject.active = true;
                            self_.multiplayerGUILogic.Activate();
                            // The GUI stays locked for the length of the Start-To-Multi clip,
                            // which starts on the next lines.
                            self_.StartCoroutine_Auto(self_.lockGui(self_.mainCamera.animation["Start-To-Multi"].length));
                            self_.mainCamera.animation.Rewind("Start-To-Multi");
                            self_.mainCamera.animation["Start-To-Multi"].speed = 1f;
                            self_.mainCamera.animation.Play("Start-To-Multi");
                            // The animated 3D start buttons are hidden and their animation
                            // stopped, so they do not show through the multiplayer menu.
                            self_.animated3DButtons.SetActiveRecursively(false);
                            self_.animated3DButtons.animation.Stop();
                            self_.multiplayerMenuObject.active = true;
                            // SetOnlineInviteMode is sent to the components on the menu object
                            // after it has been set active again.
                            self_.multiplayerMenuObject.SendMessage("SetOnlineInviteMode");
                            return Yield(2, self_.StartCoroutine(self_.WaitForCamera()));
                        }
                }
            }
        }
    }

    [System.Serializable]
    internal sealed class DelayedMultiplayerFeedbackGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal MenuLogic self_;

        public DelayedMultiplayerFeedbackGenerator(MenuLogic self_)
        {
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal MenuLogic self_;

            public Enumerator(MenuLogic self_)
            {
                this.self_ = self_;
            }

            /// <summary>
            /// Waits one second, then makes one call to ChooseMultiplayerFeedback.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        self_.ChooseMultiplayerFeedback();
                        YieldDefault(1);
                        return false;
                    default:
                        return Yield(2, new WaitForSeconds(1));
                }
            }
        }
    }

    [System.Serializable]
    internal sealed class ReturnToLobbyGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal float timeToWait;

        internal MenuLogic self_;

        public ReturnToLobbyGenerator(float timeToWait, MenuLogic self_)
        {
            this.timeToWait = timeToWait;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        timeToWait, self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal float timeToWait;

            internal MenuLogic self_;

            public Enumerator(float timeToWait, MenuLogic self_)
            {
                this.timeToWait = timeToWait;
                this.self_ = self_;
            }

            /// <summary>
            /// Blocks input on the UI-Manager object's UIManager and shows a lobby notice. It then
            /// waits timeToWait seconds before closing the notice and unblocking input.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The notice is closed and input unblocked in this order before the
                        // feedback menu text is refreshed. Input stays blocked for the whole wait.
                        self_.CloseMPNotification();
                        (GameObject.Find("UI-Manager").GetComponent(typeof(UIManager)) as UIManager).blockInput = false;
                        self_.UpdateFeedbackMenuText();
                        YieldDefault(1);
                        return false;
                    // Input is blocked before the notice appears, so no button can be pressed
                    // during the wait.
                    default:
                        {
                            (GameObject.Find("UI-Manager").GetComponent(typeof(UIManager)) as UIManager).blockInput = true;
                            self_.ShowMPNotification("Returning to Multiplayer Lobby.");
                            // A timeToWait of 0 or less still passes through one yield before the
                            // notice closes.
                            return Yield(2, new WaitForSeconds(timeToWait));
                        }
                }
            }
        }
    }

    [System.Serializable]
    internal sealed class DelayedMenuStateGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal MultiplayerGUIState menuToChangeTo;

        internal MenuLogic self_;

        public DelayedMenuStateGenerator(MultiplayerGUIState menuToChangeTo, MenuLogic self_)
        {
            this.menuToChangeTo = menuToChangeTo;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        menuToChangeTo, self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal MultiplayerGUIState menuToChangeTo;

            internal MenuLogic self_;

            public Enumerator(MultiplayerGUIState menuToChangeTo, MenuLogic self_)
            {
                this.menuToChangeTo = menuToChangeTo;
                this.self_ = self_;
            }

            /// <summary>
            /// Waits one second, then switches the multiplayer menu to the state passed in.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        self_.MPMenuNewState(menuToChangeTo);
                        YieldDefault(1);
                        return false;
                    default:
                        return Yield(2, new WaitForSeconds(1));
                }
            }
        }
    }

    [System.Serializable]
    internal sealed class ShowQuickRaceGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal bool requiresTute;

        internal MenuLogic self_;

        public ShowQuickRaceGenerator(bool requiresTute, MenuLogic self_)
        {
            this.requiresTute = requiresTute;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        requiresTute, self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal bool requiresTute;

            internal MenuLogic self_;

            public Enumerator(bool requiresTute, MenuLogic self_)
            {
                this.requiresTute = requiresTute;
                this.self_ = self_;
            }

            /// <summary>
            /// Same two routes as the career screen, using the Start-To-Quick clip. Without a
            /// tutorial, everything is timed to land after the clip ends and the coroutine finishes
            /// at once. With a tutorial, it waits for the clip, spawns the tutorial and polls
            /// isBusy.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The quick-race tutorial prefab is spawned once the Start-To-Quick clip
                        // has played.
                        UnityEngine.Object.Instantiate(Resources.Load("tutorial_QuickRace", typeof(Transform)));
                        break;
                    case 3:
                        break;
                    default:
                        {
                            Debug.Log(RuntimeServices.op_Addition("Requires Tute: ", requiresTute));
                            // Only the tutorial route sets isBusy, and only it reaches the polling
                            // loop below.
                            if (requiresTute)
                            {
                                MenuLogic.isBusy = true;
                                self_.mainCamera.animation.Rewind("Start-To-Quick");
                                self_.mainCamera.animation["Start-To-Quick"].speed = 1f;
                                self_.mainCamera.animation.Play("Start-To-Quick");
                                return Yield(2, new WaitForSeconds(self_.mainCamera.animation["Start-To-Quick"].length));
                            }
                            // Items are timed after the clip ends, unlike the career screen. With
                            // a 2 second clip, resetPaint runs at 2.05 seconds, the camera, the
                            // selected car and its material at 2.1 seconds, and the panel at 2.2
                            // seconds.
                            self_.quickRacePanel.Invoke("BringIn", self_.mainCamera.animation["Start-To-Quick"].length + 0.2f);
                            (self_.quickRacePaintButton.GetComponent(typeof(UIButton)) as UIButton).Color = Color.white;
                            self_.Invoke("resetPaint", self_.mainCamera.animation["Start-To-Quick"].length + 0.05f);
                            self_.mainCamera.animation.Rewind("Start-To-Quick");
                            self_.mainCamera.animation["Start-To-Quick"].speed = 1f;
                            self_.mainCamera.animation.Play("Start-To-Quick");
                            self_.StartCoroutine_Auto(self_.timedActive(self_.quickRaceCamera, true, self_.mainCamera.animation["Start-To-Quick"].length + 0.1f));
                            // Only the car at currentQuickCar in quickRaceCars is activated.
                            self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.quickRaceCars[self_.currentQuickCar], true, self_.mainCamera.animation["Start-To-Quick"].length + 0.1f));
                            // This delay is a fixed 2.01 seconds, not tied to the clip length like
                            // the calls around it.
                            self_.Invoke("syncQRCarPips", 2.01f);
                            self_.Invoke("updateQuickCarMaterial", self_.mainCamera.animation["Start-To-Quick"].length + 0.1f);
                            YieldDefault(1);
                            return false;
                        }
                }
                // Polls isBusy every frame through state 3 until the tutorial lets it go.
                if (MenuLogic.isBusy)
                {
                    return YieldDefault(3);
                }
                // The camera is already in place, so paint, panel, camera and car are set up at
                // once, with the pip updates shortly after.
                self_.resetPaint();
                self_.quickRacePanel.Invoke("BringIn", 0);
                self_.StartCoroutine_Auto(self_.timedActive(self_.quickRaceCamera, true, 0));
                self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.quickRaceCars[self_.currentQuickCar], true, 0));
                // Marks the quick-race tutorial as seen.
                P31Prefs.SetInt("tutorialQuickrace", 1);
                self_.Invoke("syncQRCarPips", 0.01f);
                self_.Invoke("updateQRCarPips", 0.4f);
                YieldDefault(1);
                return false;
            }
        }
    }

    [System.Serializable]
    internal sealed class TrackTextureGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal string textureName;

        internal float delay;

        internal MenuLogic self_;

        public TrackTextureGenerator(string textureName, float delay, MenuLogic self_)
        {
            this.textureName = textureName;
            this.delay = delay;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        textureName, delay, self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal Texture2D loadedTexture;
            internal string textureName;
            internal float delay;
            internal MenuLogic self_;

            public Enumerator(string textureName, float delay, MenuLogic self_)
            {
                this.textureName = textureName;
                this.delay = delay;
                this.self_ = self_;
            }

            /// <summary>
            /// Waits delay seconds, then loads the named texture from the trackTextures bundle
            /// group and shows it on quickRaceGUI.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The as cast yields null when the loaded asset is not a Texture2D, which
                        // the next line handles in the same way as a failed load.
                        loadedTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.trackTextures, textureName) as Texture2D;
                        // When no texture is loaded, quickRaceGUI keeps its current texture, but
                        // the track pips are synced either way.
                        if (loadedTexture != null) self_.quickRaceGUI.texture = loadedTexture;
                        self_.syncTrackPips();
                        YieldDefault(1);
                        return false;
                    default:
                        return Yield(2, new WaitForSeconds(delay));
                }
            }
        }
    }

    [System.Serializable]
    internal sealed class ShowUpgradesGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal bool requireTute;

        internal MenuLogic self_;

        public ShowUpgradesGenerator(bool requireTute, MenuLogic self_)
        {
            this.requireTute = requireTute;
            this.self_ = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        requireTute, self_);
        }

        [System.Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal bool requireTute;

            internal MenuLogic self_;

            public Enumerator(bool requireTute, MenuLogic self_)
            {
                this.requireTute = requireTute;
                this.self_ = self_;
            }

            /// <summary>
            /// Moves the camera from the car screen to the garage. Without a tutorial, the panels
            /// are timed to the Car-To-Garage clip. With a tutorial, the car screen is cleared, the
            /// clip plays, the tutorial is spawned, and the garage appears after isBusy clears.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // Spawned only after the full Car-To-Garage clip has played.
                        UnityEngine.Object.Instantiate(Resources.Load("tutorial_Upgrades", typeof(Transform)));
                        break;
                    case 3:
                        break;
                    default:
                        {
                            if (requireTute)
                            {
                                MenuLogic.isBusy = true;
                                // In the tutorial route, the car-screen panels and text are
                                // removed at once, carPerformancePanel included. It is brought
                                // back in after the tutorial.
                                self_.carSelectPanel.Invoke("Dismiss", 0);
                                self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.careerTextContainer, false, 0));
                                self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.cashTextContainer, false, 0));
                                self_.carPerformancePanel.Invoke("Dismiss", 0);
                                self_.mainCamera.animation.Rewind("Car-To-Garage");
                                self_.mainCamera.animation["Car-To-Garage"].speed = 1f;
                                self_.mainCamera.animation.Play("Car-To-Garage");
                                return Yield(2, new WaitForSeconds(self_.mainCamera.animation["Car-To-Garage"].length));
                            }
                            // The garage panel and winnings text arrive 0.2 seconds before the
                            // clip ends, and the upgrades panel and text arrive 0.1 seconds
                            // before. The car-screen text goes at once.
                            self_.StartCoroutine_Auto(self_.lockGui(self_.mainCamera.animation["Car-To-Garage"].length));
                            self_.garagePanel.Invoke("BringIn", self_.mainCamera.animation["Car-To-Garage"].length - 0.2f);
                            self_.upgradesPanel.Invoke("BringIn", self_.mainCamera.animation["Car-To-Garage"].length - 0.1f);
                            // This route dismisses only carSelectPanel. carPerformancePanel stays
                            // on screen here.
                            self_.carSelectPanel.Invoke("Dismiss", 0);
                            self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.winningsTextContainer, true, self_.mainCamera.animation["Car-To-Garage"].length - 0.2f));
                            self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.careerTextContainer, false, 0));
                            self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.cashTextContainer, false, 0));
                            self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.upgradesTextContainer, true, self_.mainCamera.animation["Car-To-Garage"].length - 0.1f));
                            self_.mainCamera.animation.Rewind("Car-To-Garage");
                            self_.mainCamera.animation["Car-To-Garage"].speed = 1f;
                            self_.mainCamera.animation.Play("Car-To-Garage");
                            YieldDefault(1);
                            return false;
                        }
                }
                // Polls the shared isBusy flag each frame until the upgrades tutorial clears it.
                if (MenuLogic.isBusy)
                {
                    return YieldDefault(3);
                }
                // Brings back carPerformancePanel, which the tutorial route dismissed, along with
                // the garage and upgrades panels.
                self_.StartCoroutine_Auto(self_.timedActiveRecursively(self_.upgradesTextContainer, true, 0));
                self_.carPerformancePanel.Invoke("BringIn", 0);
                self_.garagePanel.Invoke("BringIn", 0);
                self_.upgradesPanel.Invoke("BringIn", 0);
                self_.winningsTextContainer.SetActiveRecursively(true);
                Debug.Log("**Set tutorialUpgrades to 1");
                // Marks the upgrades tutorial as seen.
                P31Prefs.SetInt("tutorialUpgrades", 1);
                YieldDefault(1);
                return false;
            }
        }
    }

    [System.Serializable]
    internal sealed partial class StatsDisplayGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal int carNo;

        internal float delay;

        internal MenuLogic self_;

        /// <summary>
        /// Stores the car index, the delay and the owner for each enumerator that GetEnumerator
        /// creates.
        /// </summary>
        public StatsDisplayGenerator(int carNo, float delay, MenuLogic self_)
        {
            this.carNo = carNo;
            this.delay = delay;
            this.self_ = self_;
        }

        /// <summary>
        /// Each call hands out a new Enumerator with its own copies of carNo and delay, so two
        /// displays started at once do not share state.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(
                        carNo, delay, self_);
        }

        [System.Serializable]
        internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            // the locals of UpdateStatsDisplayForCar, which its MoveNext hands on to
            internal float accelGaugeNormaliser;

            internal float speedGaugeNormaliser;

            internal int pipNum;

            internal float defaultX;

            internal float defaultY;

            internal float defaultZ;

            internal float pipSize;

            internal int gauge;

            internal int i;

            internal int gaugeSwitch;

            internal int carNo;

            internal float delay;

            internal MenuLogic self_;

            public Enumerator(int carNo, float delay, MenuLogic self_)
            {
                this.carNo = carNo;
                this.delay = delay;
                this.self_ = self_;
            }
        }
    }
}
