using System;
using System.Collections;
using Assets.Code.Audio.Jukebox;
using Assets.Code.GameLogic.Tutorial.model;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.GyroInput;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using Assets.modules.code_events.Events;
using modules.jukebox.types;
using TinyLib;
using UnityEngine;
#if UNITY_IOS || UNITY_TVOS
using Unity.Advertisement.IosSupport;
using System.Runtime.InteropServices;
#endif

namespace Assets.Code.Init {
  public class MainController<AdsPart, ScreensPart, PurchasesPart> : MainController 
    where AdsPart : AdsInitPart 
    where ScreensPart : ScreensInitPart
    where PurchasesPart : PurchasesInitPart
  {
    protected delegate PurchasesPart CreatePurchasesPart(ScreensPart screensPart);

    protected delegate ScreensPart CreateScreensPart(
      IRxRef<WorldModel> selectedWorld, AdsPart ads
    );

    protected static IEnumerator init(
      MainControllerCommonArgs args,
      Fn<AdsPart> createAdsPart,
      CreateScreensPart createScreensPart,
      CreatePurchasesPart createPurchasesPart
    ) {
      args.gameData.war.UnlockWorlds();
      
      var gyroBackground = args.background.transform.parent.Find("cloud-background");
      LORVAREL.Init();

      Events.onGyroOffset.listen(play => {
        if (play) {
          GyroOffset.instance.enabled = false;
          Input.gyro.enabled = false;
          gyroBackground.localScale = Vector3.one;
        }
        else {
          GyroOffset.instance.enabled = true;
          gyroBackground.localScale = new Vector3(1.3f, 1.3f, 1);
        }
      });

      var adsPart = createAdsPart();
      var screensPart = createScreensPart(args.gameData.selectedWorld, adsPart);
      
      Option<GameObject> backgroundInst = F.none<GameObject>();
      Option<ISubscription> colorSubscription = F.none<ISubscription>();
      args.gameData.selectedWorld.subscribe(w => {
        foreach (var i in backgroundInst) Destroy(i);
        foreach (var s in colorSubscription) s.unsubscribe();
        backgroundInst = F.none<GameObject>();
        
        args.background.sprite = null;
        w.binding.backgroundEither.value.voidFold(
          backgroundSprite => {
            args.background.sprite = backgroundSprite;
            colorSubscription = F.some(screensPart.sc.active.map(s => s.screenType == ScreensEnum.Play)
            .subscribe(args.background.gameObject, play => {
                args.background.color = play ? Color.white : w.binding.backgroundImageColorInMenu;
              }
            ));
          },
          bgGo => {
            var bgInst = Instantiate(bgGo);
            bgInst.transform.SetParent(args.background.transform.parent, false);
            backgroundInst = F.some(bgInst);
            
            screensPart.sc.active.map(s => s.screenType == ScreensEnum.Play).subscribe(bgInst, 
              play => {
                foreach (var background in bgInst.GetComponentsInChildren<BackgroundBinding>()) {
                  if (play) background.onPlayScreen.invoke();
                  else background.outOfPlayScreen.invoke();
                }
              }
            );
          }
        );
      });

      args.gameData.selectedWorld.subscribe(w => {
        args.menuTerrain.TerrainMaterial = w.binding.terrain;
        args.backgroundAudio.outputAudioMixerGroup = w.binding.backgroundAudioGroup;
        var currentClip = args.backgroundAudio.clip;
        var newClip = w.binding.backgroundMusic.value.getOrElse(args.gameData.backgroundAudio);
        if (currentClip != newClip) {
          args.backgroundAudio.clip = newClip;
          if (Settings.musicEnabled.value) args.backgroundAudio.Play();
        }
        args.backgroundAudio.volume = args.gameData.backgroundAudioVolume;
      });

      args.backgroundAudio.outputAudioMixerGroup = Jukebox.instance.mixer.bg;
      Events.onJukeboxMusicChange.listen(on => {
        if (on) args.backgroundAudio.Play(); else args.backgroundAudio.Stop();
      });

      createPurchasesPart(screensPart);
      WeaponUnlockController.instance = new WeaponUnlockController(
        args.gameData.weapons, args.gameData.war, Persistency.user(), Persistency.weaponUnlock(),
        screensPart.weaponUnlockScreen
      );
      
      ScreenOps.executePendingScreenChange();
#if UNITY_IOS || UNITY_TVOS
      if (Settings.firstRun.value) {
        using (FrameTiming.scoped("Waiting for tracking authorization")) {
          if (ATTrackingStatusBinding.GetAuthorizationTrackingStatus() ==
              ATTrackingStatusBinding.AuthorizationTrackingStatus.NOT_DETERMINED) {
            ATTrackingStatusBinding.RequestAuthorizationTracking();
            while (ATTrackingStatusBinding.GetAuthorizationTrackingStatus() ==
                   ATTrackingStatusBinding.AuthorizationTrackingStatus.NOT_DETERMINED)
              yield return null;
          }
        }
      }
#endif

      Log.info($"Choosing screen: Settings.firstRun.value {Settings.firstRun.value}, Settings.tutorial.value {Settings.tutorial.value}");
      if (screensPart.sc.active.value.screenType != ScreensEnum.LoadingScreen) {
        Log.info("Executing pendings");
        ScreenOps.executePendingScreenChange();
      }
      else {
        Log.info("Goes to start");
        screensPart.sc.goToNextScreen(screensPart.screens.start);
      }
      yield return null;
    }
  }
}

// Stuff needed for iOS 14.
#if UNITY_IOS || UNITY_TVOS
namespace Unity.Advertisement.IosSupport
{
  // https://docs.unity3d.com/Packages/com.unity.ads.ios-support@1.3/manual/ATTrackingStatusBinding.html
  public class ATTrackingStatusBinding {
    public enum AuthorizationTrackingStatus {
      // https://developer.apple.com/documentation/apptrackingtransparency/attrackingmanager/authorizationstatus/notdetermined
      NOT_DETERMINED,
      // https://developer.apple.com/documentation/apptrackingtransparency/attrackingmanager/authorizationstatus/restricted
      RESTRICTED,
      // https://developer.apple.com/documentation/apptrackingtransparency/attrackingmanager/authorizationstatus/denied
      DENIED,
      // https://developer.apple.com/documentation/apptrackingtransparency/attrackingmanager/authorizationstatus/authorized
      AUTHORIZED
    }

#if UNITY_TVOS
    public static AuthorizationTrackingStatus GetAuthorizationTrackingStatus() { return AuthorizationTrackingStatus.AUTHORIZED; }
    public static void RequestAuthorizationTracking(IntPtr authorizationFinished = default(IntPtr)) {}
#elif UNITY_IOS
    [DllImport("__Internal")]
    public static extern AuthorizationTrackingStatus GetAuthorizationTrackingStatus();

    [DllImport("__Internal")]
    public static extern void RequestAuthorizationTracking(IntPtr authorizationFinished = default(IntPtr));
#endif
  }
}
#endif
