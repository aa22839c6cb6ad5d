/*
 * Runs the menu's moves into and out of the sponsor (store) panel, the social-link confirm dialog,
 * and a few option and trophy controls. Each store entry point dismisses the current panels,
 * brings in sponsorPanel and records in sponsorReturn where it came from. closeSponsorshipDelay
 * later reads that value to bring the matching panels back. The shared static isBusy flag turns
 * away most entry points while a panel is open. The social buttons open a generic confirm panel
 * carrying an intent string, and accepting it runs PerformIntent.
 */
using System.Collections;
using UnityEngine;

public partial class MenuLogic : MonoBehaviour
{
    /// <summary>
    /// Unlike purchaseSponsorFromCareer, this neither checks nor sets isBusy, and it dismisses
    /// purchaseConfirmPoor without first checking IsShowing. The "career" return target makes
    /// closing the store restore the career panels.
    /// </summary>
    public virtual void purchaseSponsorFromCareerPoorPanel()
    {
        MenuLogic.onFrontPage = false;
        this.purchaseConfirmPoor.Invoke("Dismiss", 0f);
        this.sponsorReturn = "career";
        this.beep();
        this.sponsorPanel.Invoke("BringIn", 0.25f);
        base.StartCoroutine(this.timedActiveRecursively(this.careerTextContainer, false, 0f));
        this.carPerformancePanel.Invoke("Dismiss", 0f);
        this.carSelectPanel.Invoke("Dismiss", 0f);
        this.UpdateCareerCashDisplay();
    }

    public virtual void purchaseSponsorFromCareer()
    {
        // Ignores the call while another panel holds isBusy; otherwise it claims the flag below.
        if (MenuLogic.isBusy)
        {
            return;
        }
        MenuLogic.onFrontPage = false;
        MenuLogic.isBusy = true;
        if (this.purchaseConfirmPoor.IsShowing)
        {
            this.purchaseConfirmPoor.Invoke("Dismiss", 0f);
        }
        this.sponsorReturn = "career";
        this.beep();
        this.sponsorPanel.Invoke("BringIn", 0.25f);
        this.sponsorTextContainer.SetActiveRecursively(true);
        this.textUnlockInCareer.active = false;
        // The delay is the Start-To-Car clip length minus 0.6 s, so a 2.0 s clip starts
        // animMainMenu after 1.4 s.
        base.StartCoroutine(this.animMainMenu(0, this.mainCamera.animation["Start-To-Car"].length - 0.6f));
        base.StartCoroutine(this.timedActiveRecursively(this.careerTextContainer, false, 0f));
        base.StartCoroutine(this.timedActiveRecursively(this.cashTextContainer, false, 0f));
        this.carPerformancePanel.Invoke("Dismiss", 0f);
        this.carSelectPanel.Invoke("Dismiss", 0f);
        this.UpdateCareerCashDisplay();
    }

    public virtual void purchaseSponsorFromGarage()
    {
        // Does nothing while updatingCupScreen is set, even when isBusy is clear.
        if (this.updatingCupScreen)
        {
            return;
        }
        if (!MenuLogic.isBusy)
        {
            MenuLogic.isBusy = true;
            // A "cupselect" or "cup" target set earlier is kept so closing the store returns to
            // the cup screens; any other value is replaced by "garage".
            if (!(this.sponsorReturn == "cupselect") && !(this.sponsorReturn == "cup"))
            {
                this.sponsorReturn = "garage";
            }
            // Any cash spent on upgrades this session shows the confirm panel instead of the
            // store. navToCups is set and cleared within this block, so it ends false, while
            // garageStore ends true. The early return leaves isBusy true.
            if (this.cashSpentOnUpgradesThisSession > 0)
            {
                this.navToCups = true;
                MenuLogic.isBusy = true;
                this.panelConfirm.Invoke("BringIn", 0.25f);
                this.upgradesPanel.Invoke("Dismiss", 0f);
                base.StartCoroutine(this.timedActiveRecursively(this.upgradesTextContainer, false, 0f));
                this.navToCups = false;
                this.garageStore = true;
                return;
            }
            // droidTrack 9 forces the return target to "cup", overriding the value chosen above.
            if (this.droidTrack == 9)
            {
                this.sponsorReturn = "cup";
            }
            this.beep();
            this.sponsorPanel.Invoke("BringIn", 0.25f);
            this.sponsorTextContainer.SetActiveRecursively(true);
            this.garagePanel.Invoke("Dismiss", 0f);
            this.upgradesPanel.Invoke("Dismiss", 0f);
            this.carPerformancePanel.Invoke("Dismiss", 0f);
            base.StartCoroutine(this.timedActiveRecursively(this.upgradesTextContainer, false, 0f));
            this.winningsTextContainer.SetActiveRecursively(false);
            this.chooseCareerPanel.Invoke("Dismiss", 0f);
            this.careerTrophyCupsContainer.SetActiveRecursively(false);
            this.UpdateCareerCashDisplay();
            // On the cup route, the cup-select GUI, overlays and lock row are also hidden so they
            // don't show behind the store.
            if (this.sponsorReturn == "cup")
            {
                this.cupGUIPanels[0].transform.parent.gameObject.SetActiveRecursively(false);
                this.winningsTextContainer.SetActiveRecursively(false);
                this.cupPrizeOverlay.SetActiveRecursively(false);
                this.cupsPanel.Invoke("Dismiss", 0f);
                this.cupSelectGUI.gameObject.active = false;
                base.StartCoroutine(this.timedActiveRecursively(this.cupSelectOverlayPanel, false, 0f));
                this.cupLocks[0].transform.parent.gameObject.SetActiveRecursively(false);
                this.UpdateCareerCashDisplay();
            }
        }
    }

    public virtual void CloseSponsorship()
    {
        // Acts only when isBusy is already true. The restore runs 0.1 s later through Invoke by
        // method name.
        if (MenuLogic.isBusy)
        {
            MenuLogic.isBusy = true;
            base.Invoke("closeSponsorshipDelay", 0.1f);
        }
    }

    /// <summary>
    /// The four sponsorReturn checks are separate ifs, not else-ifs. The career, garage and cup
    /// branches clear sponsorReturn to empty, so no later check matches in the same call.
    /// "cupselect" is left set, so a second store visit from there keeps that target. "mainmenu",
    /// set by OpenStoreFromFront, matches no branch, so only the shared restore steps run. This
    /// undoes OpenStoreFromFront by re-enabling the main camera, the gift collider and, when not on
    /// Android, the gift box.
    /// </summary>
    public virtual void closeSponsorshipDelay()
    {
        this.animated3DButtons.SetActiveRecursively(true);
        this.winningsTextContainer.SetActiveRecursively(false);
        this.sponsorTextContainer.SetActiveRecursively(false);
        if (!GameManager.isDroid)
        {
            this.giftBox.active = true;
        }
        base.StartCoroutine(this.lockGui(0.5f));
        this.sponsorPanel.Invoke("Dismiss", 0f);
        this.beep();
        this.mainCamera.camera.enabled = true;
        if (this.giftCollider)
        {
            this.giftCollider.enabled = true;
        }
        if (this.sponsorReturn == "career")
        {
            base.StartCoroutine(this.timedActiveRecursively(this.careerTextContainer, true, 0.25f));
            this.carPerformancePanel.Invoke("BringIn", 0.25f);
            this.carSelectPanel.Invoke("BringIn", 0.25f);
            base.StartCoroutine(this.timedActiveRecursively(this.careerTextContainer, true, 0f));
            base.StartCoroutine(this.timedActiveRecursively(this.cashTextContainer, true, 0f));
            base.Invoke("syncPips", 0.5f);
            this.checkLockButtons(true);
            this.sponsorReturn = string.Empty;
        }
        if (this.sponsorReturn == "garage")
        {
            this.winningsTextContainer.SetActiveRecursively(true);
            base.StartCoroutine(this.timedActiveRecursively(this.upgradesTextContainer, true, 0.25f));
            this.carPerformancePanel.Invoke("BringIn", 0.25f);
            this.garagePanel.Invoke("BringIn", 0.25f);
            this.upgradesPanel.Invoke("BringIn", 0.25f);
            this.UpdateUpgradePriceDisplays();
            this.CheckUpgradeAvailability();
            // Returning to the garage sets both navToCups and garageStore true.
            this.navToCups = true;
            this.garageStore = true;
            this.sponsorReturn = string.Empty;
        }
        if (this.sponsorReturn == "cupselect")
        {
            this.winningsTextContainer.SetActiveRecursively(true);
            this.chooseCareerPanel.Invoke("BringIn", 0f);
            base.Invoke("delayTrophy", 0.7f);
        }
        if (this.sponsorReturn == "cup")
        {
            this.gotoCups();
            this.winningsTextContainer.SetActiveRecursively(true);
            this.sponsorReturn = string.Empty;
        }
    }

    public virtual void haltTrophy()
    {
        this.careerTrophyCupsContainer.SetActiveRecursively(true);
    }

    public virtual void controlToggleShake()
    {
        // Toggle state 1 turns shake on; every other state turns it off.
        if (this.optionsShakeToggle.StateNum == 1)
        {
            GameManager.SetShake(1);
            return;
        }
        GameManager.SetShake(0);
    }

    public virtual void controlToggleAudio()
    {
        // Same mapping as the shake toggle: state 1 turns audio on and any other state turns it
        // off.
        if (this.optionsAudioToggle.StateNum == 1)
        {
            GameManager.SetAudio(1);
            return;
        }
        GameManager.SetAudio(0);
    }

    public virtual void AcceptGenericConfirmPanel()
    {
        // CloseGenericConfirmPanel clears isBusy and resets the collider and droidTrack before
        // PerformIntent runs. The two lines after the call repeat that reset.
        this.beep();
        this.CloseGenericConfirmPanel();
        this.PerformIntent();
        this.multiplayerEnabled.collider.enabled = true;
        this.droidTrack = 0;
    }

    public virtual void CloseGenericConfirmPanel()
    {
        this.beep();
        this.genericConfirmPanel.Invoke("Dismiss", 0f);
        MenuLogic.isBusy = false;
        this.multiplayerEnabled.collider.enabled = true;
        // Reset to 0 here undoes the 11 set by the Goto* methods.
        this.droidTrack = 0;
    }

    /// <summary>
    /// Runs as a coroutine. isBusy is set and the panel brought in at once, but the text and
    /// genericPanelIntent are only written after one frame. Until that frame passes,
    /// genericPanelIntent still holds the previous intent.
    /// </summary>
    public virtual IEnumerator OpenGenericConfirmPanel(string message, string intent)
    {
        if (GameManager.debugVerbose)
        {
            print(string.Concat(new string[]
            {
                "OpenGenericConfirmPanel( ",
                message,
                ", ",
                intent,
                ");"
            }));
        }
        MenuLogic.isBusy = true;
        this.beep();
        this.genericConfirmPanel.Invoke("BringIn", 0f);
        yield return null;
        this.genericConfirmText.Text = message;
        this.genericPanelIntent = intent;
        yield break;
    }

    public virtual void ExitGame()
    {
        Application.Quit();
    }

    public virtual void CancelExitGame()
    {
        // Reaches the exit-confirm panel by its scene path and broadcasts Dismiss to it and its
        // children.
        GameObject.Find("/UI-Container/Panel-Confirm-Exit").BroadcastMessage("Dismiss", 0f);
    }

    /// <summary>
    /// Matches the stored intent string, and an unrecognised intent does nothing. The 200-cash
    /// reward depends on one "giftedForSocial" key shared by all four services, so only the first
    /// service accepted pays. For example, cash 350 becomes 550 and the key is written, after which
    /// any later accept leaves cash at 550. The link opens whether or not the reward was paid.
    /// </summary>
    public virtual void PerformIntent()
    {
        string intent = this.genericPanelIntent;
        if (intent == "Facebook")
        {
            if (!P31Prefs.HasKey("giftedForSocial"))
            {
                GameManager.careerCash += 200;
                CryptoManager.SetInt("careerCash", GameManager.careerCash);
                P31Prefs.SetInt("giftedForSocial", 1);
            }
            Application.OpenURL("http://www.facebook.com/ExampleStudio");
            return;
        }
        if (intent == "Twitter")
        {
            if (!P31Prefs.HasKey("giftedForSocial"))
            {
                GameManager.careerCash += 200;
                P31Prefs.SetInt("careerCash", GameManager.careerCash);
                P31Prefs.SetInt("giftedForSocial", 1);
            }
            Application.OpenURL("http://twitter.com/#!/ExampleStudio");
            return;
        }
        if (intent == "Steam")
        {
            if (!P31Prefs.HasKey("giftedForSocial"))
            {
                GameManager.careerCash += 200;
                P31Prefs.SetInt("careerCash", GameManager.careerCash);
                P31Prefs.SetInt("giftedForSocial", 1);
            }
            Application.OpenURL("http://steamcommunity.com//app/STEAM_APP_ID");
            return;
        }
        if (intent == "Google")
        {
            if (!P31Prefs.HasKey("giftedForSocial"))
            {
                GameManager.careerCash += 200;
                P31Prefs.SetInt("careerCash", GameManager.careerCash);
                P31Prefs.SetInt("giftedForSocial", 1);
            }
            Application.OpenURL("https://plus.google.com/GOOGLE_PAGE_ID/posts");
        }
    }

    /// <summary>
    /// Taps within the first second after level load, or while isBusy is set, are ignored. The
    /// prompt offers the reward only while "giftedForSocial" is absent. The multiplayer button's
    /// collider stays off and droidTrack stays 11 until the confirm panel is accepted or closed.
    /// </summary>
    public virtual void GotoFacebook()
    {
        if (!(Time.timeSinceLevelLoad >= 1f))
        {
            return;
        }
        if (MenuLogic.isBusy)
        {
            return;
        }
        if (P31Prefs.HasKey("giftedForSocial"))
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("You are about to open Facebook, proceed?", "Facebook"));
        }
        else
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("Like us on Facebook for 200 Career Cash!", "Facebook"));
        }
        this.multiplayerEnabled.collider.enabled = false;
        this.droidTrack = 11;
    }

    public virtual void GotoGoogle()
    {
        // Same gating and prompt choice as GotoFacebook, with the "Google" intent.
        if (!(Time.timeSinceLevelLoad >= 1f))
        {
            return;
        }
        if (MenuLogic.isBusy)
        {
            return;
        }
        if (P31Prefs.HasKey("giftedForSocial"))
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("You are about to open Google+, proceed?", "Google"));
        }
        else
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("+1 us on Google Plus for 200 Career Cash!", "Google"));
        }
        this.multiplayerEnabled.collider.enabled = false;
        this.droidTrack = 11;
    }

    public virtual void GotoTwitter()
    {
        // Same gating and prompt choice as GotoFacebook, with the "Twitter" intent.
        if (!(Time.timeSinceLevelLoad >= 1f))
        {
            return;
        }
        if (MenuLogic.isBusy)
        {
            return;
        }
        if (P31Prefs.HasKey("giftedForSocial"))
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("You are about to open Twitter, proceed?", "Twitter"));
        }
        else
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("Follow us on Twitter for 200 Career Cash!", "Twitter"));
        }
        this.multiplayerEnabled.collider.enabled = false;
        this.droidTrack = 11;
    }

    public virtual void GotoSteam()
    {
        // Same gating and prompt choice as GotoFacebook, with the "Steam" intent.
        if (!(Time.timeSinceLevelLoad >= 1f))
        {
            return;
        }
        if (MenuLogic.isBusy)
        {
            return;
        }
        if (P31Prefs.HasKey("giftedForSocial"))
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("You are about to browse to Steam, proceed?", "Steam"));
        }
        else
        {
            base.StartCoroutine(this.OpenGenericConfirmPanel("Follow us on Steam for 200 Career Cash!", "Steam"));
        }
        this.multiplayerEnabled.collider.enabled = false;
        this.droidTrack = 11;
    }

    /// <summary>
    /// Opens the store from the front page after the same one-second and isBusy guards. The main
    /// camera, the gift collider, the animated 3D buttons and, off Android, the gift box are hidden
    /// until closeSponsorshipDelay restores them. The panel comes in with no delay, unlike the 0.25
    /// s used from the career and garage screens.
    /// </summary>
    public virtual void OpenStoreFromFront()
    {
        if (!(Time.timeSinceLevelLoad >= 1f))
        {
            return;
        }
        if (MenuLogic.isBusy)
        {
            return;
        }
        this.mainCamera.camera.enabled = false;
        if (this.giftCollider)
        {
            this.giftCollider.enabled = false;
        }
        this.droidTrack = 10;
        this.animated3DButtons.SetActiveRecursively(false);
        this.sponsorTextContainer.SetActiveRecursively(true);
        if (!GameManager.isDroid)
        {
            this.giftBox.active = false;
        }
        this.beep();
        MenuLogic.isBusy = true;
        MenuLogic.onFrontPage = true;
        this.sponsorReturn = "mainmenu";
        this.sponsorPanel.Invoke("BringIn", 0f);
        this.UpdateCareerCashDisplay();
    }

    /// <summary>
    /// Logs on every call, without the debugVerbose check used elsewhere. It then sets the toggle
    /// state of the first three careerTrophyCups entries to prog1, prog2 and prog3 in order. Each
    /// of those three entries is expected to carry a UIStateToggleBtn component.
    /// </summary>
    public virtual void UpdateChampionCup(int prog1, int prog2, int prog3)
    {
        print(string.Concat(new object[]
        {
            "UpdateChampionCup(",
            prog1,
            ", ",
            prog2,
            ", ",
            prog3,
            ")"
        }));
        ((UIStateToggleBtn)this.careerTrophyCups[0].GetComponent(typeof(UIStateToggleBtn))).SetToggleState(prog1);
        ((UIStateToggleBtn)this.careerTrophyCups[1].GetComponent(typeof(UIStateToggleBtn))).SetToggleState(prog2);
        ((UIStateToggleBtn)this.careerTrophyCups[2].GetComponent(typeof(UIStateToggleBtn))).SetToggleState(prog3);
    }
}
