/*
 * Keeps a screen-space button pinned over this object's world position and runs the configured
 * code events when it is pressed. Once the play screen reports it is initialized, Start creates
 * the button from a prefab, registers it as a play UI button and subscribes the press handler.
 * Only after that does LateUpdate start moving it each frame. Enabling and disabling the component
 * shows or hides the button and fires the matching event lists.
 */
using System;
using AdvancedInspector;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.PlayScreen.Init;
using Assets.Code.Screens.PlayUI;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.UI {
public class WorldUIButton : MonoBehaviour, IMB_Start, IMB_OnEnable, IMB_LateUpdate, IMB_OnDisable {
    [SerializeField, CreateDerived, FormerlySerializedAs("codeEvents"), NotNull]
    CodeEvent[] onDownCodeEvents = CodeEvent.empty;

    [SerializeField, CreateDerived, NotNull]
    CodeEvent[] onEnableCodeEvents = CodeEvent.empty;

    [SerializeField, CreateDerived, NotNull]
    CodeEvent[] onDisableCodeEvents = CodeEvent.empty;

    [SerializeField, DontAllowSceneObject]
    UIDownUpForwarder prefab;

    [SerializeField]
    bool disableOnClick, turnOnButtonOnEnable, onlyTouch;

    bool initialized;
    UIDownUpForwarder uiDownUpForwarder;
    Camera camera;

    public void Start() {
        // Everything below runs inside this callback, so camera and uiDownUpForwarder stay unset
        // until the play screen is ready, and OnEnable and OnDisable do nothing before then.
        PlayScreen.onPlayScreenInitialized(instance => {
            camera = instance.camera;
            uiDownUpForwarder = Instantiate(prefab);
            foreach (var standardUIInit in F.opt(instance.playUIInit as StandardPlayUI.Init)) {
                uiDownUpForwarder.transform.SetParent(standardUIInit.backing.transform, false);
                // Puts the button directly after goZone among the backing's children, so it draws
                // above goZone.
                uiDownUpForwarder.transform.SetSiblingIndex(standardUIInit.backing.goZone.transform.GetSiblingIndex() + 1);
            }
            var b = new PlayUI.PlayUIButton(
                uiDownUpForwarder, new[] { uiDownUpForwarder.gameObject }, 
                actions: new[] { InputController.playerActions.y },
                keyboardKeys: null,
                showIf: () => uiDownUpForwarder.enabled && uiDownUpForwarder.gameObject.activeInHierarchy
            );

            Action buttonAction = () => {
                onDownCodeEvents.invoke();
                // Disabling the component here triggers OnDisable, which hides the button and
                // fires onDisableCodeEvents.
                if (disableOnClick) enabled = false;
            };

            (onlyTouch ? b.onClick : b.onDown).subscribe(gameObject,
                _ => buttonAction());

            // Set last so LateUpdate never positions the button before camera and forwarder are
            // assigned.
            initialized = true;
        });
    }

    public void LateUpdate() {
        if (initialized && uiDownUpForwarder) {
            var viewportPoint = (Vector2) camera.WorldToViewportPoint(transform.position);
            var rectTs = (RectTransform) uiDownUpForwarder.transform;
            var rootSizeDelta = ((RectTransform) rectTs.parent).rect.size;
            // Viewport x scales across the parent's width, and y is shifted down by one so the
            // viewport top maps to 0 and lower points go negative. For example, viewport (0.5,
            // 0.25) in an 800x600 parent gives (400, -450).
            float x = viewportPoint.x * rootSizeDelta.x, y = (viewportPoint.y - 1) * rootSizeDelta.y;
            rectTs.anchoredPosition = new Vector2(x, y);
        }
    }

    public void OnDisable() {
        if (uiDownUpForwarder) {
            uiDownUpForwarder.gameObject.SetActive(false);
            onDisableCodeEvents.invoke();
        }
    }

    public void OnEnable() {
        // Without turnOnButtonOnEnable, re-enabling neither shows the button nor fires
        // onEnableCodeEvents.
        if (uiDownUpForwarder && turnOnButtonOnEnable) {
            uiDownUpForwarder.gameObject.SetActive(true);
            onEnableCodeEvents.invoke();
        }
    }
}
}
