/*
 * Swaps on-screen input hints between keyboard and gamepad forms as the player changes device. UI
 * code registers buttons, texts, images and callbacks under a combined name + "_" + key string.
 * Each Regis call stores the entry in its dictionary and applies the current mode at once.
 * OnDeviceChange is hooked to InputSystem.onActionChange when the lazily created singleton is
 * first used. It picks the mode from the device behind each performed action and, on a switch,
 * reapplies every registered entry. Sprites come from ResCenter and labels from T.t, and UnRegis
 * and UnRegisAll drop entries whose UI is going away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class ControllerIconManager
{
    /// <summary>
    /// Input mode. Only Keyboard and Xbox are ever assigned below, and every recognised gamepad,
    /// DualShock and Switch Pro included, is shown with the Xbox sprites. Keyboard is the zero
    /// value, so it is the mode before any input arrives.
    /// </summary>
    private enum Controller
    {
        Keyboard,
        Mouse,
        DualShock4GamepadHID,
        Xbox
    }
    /// <summary>
    /// A key hint: bg shows a keycap in keyboard mode and one child icon per gamePadKey entry in
    /// gamepad mode. Each gamePadKey must be a key of xboxGamePadBG, because the lookups there use
    /// the indexer, which throws on a missing key.
    /// </summary>
    private struct ControllerButton
    {
        public string[] gamePadKey;
        public string keyboardKey;
        public Image bg;
        public Vector2 keyboardSize;
    }
    /// <summary>
    /// A label whose localisation key depends on the mode; the chosen key goes through T.t.
    /// </summary>
    private struct ControllerText
    {
        public string gamePadKey;
        public string keyboardKey;
        public Text text;
    }

    /// <summary>
    /// A pair of callbacks; the one for the current mode runs on registration and again on each
    /// mode switch.
    /// </summary>
    private struct ControllerAction
    {
        public Action gamePadAction;
        public Action keyboardAction;
    }
    /// <summary>
    /// Resource paths, one per mode, loaded through ResCenter and assigned to image.
    /// </summary>
    private struct ControllerImage
    {
        public string gamePadPath;
        public string keyboardPath;
        public Image image;
    }

    private static ControllerIconManager _instance;
    /// <summary>
    /// Created on first access; the private constructor runs Init, so the input hook and the sprite
    /// loading happen at that moment.
    /// </summary>
    public static ControllerIconManager Instance => _instance ?? (_instance = new ControllerIconManager());

    private string currController = "Keyboard";
    private Controller controller;
    /// <summary>
    /// Fixed action-name to index table filled in Init and read only through GetGamePadIndex.
    /// </summary>
    private Dictionary<string, int> gamePadIndex = new Dictionary<string, int>(16);

    /// <summary>
    /// All four registries share one key space of name + "_" + key, so UnRegis on one key clears
    /// that key from every one of them.
    /// </summary>
    private Dictionary<string, ControllerButton> controllerButtons = new Dictionary<string, ControllerButton>();
    private Dictionary<string, ControllerText> controllerTexts = new Dictionary<string, ControllerText>();
    private Dictionary<string, ControllerAction> controllerActions = new Dictionary<string, ControllerAction>();
    private Dictionary<string, ControllerImage> controllerImages = new Dictionary<string, ControllerImage>();

    private Sprite keyboardBG;
    /// <summary>
    /// Maps "gp_" control names, the same form GetGamepadBtnName builds, to atlas sprites; filled
    /// once in Init.
    /// </summary>
    private Dictionary<string, Sprite> xboxGamePadBG;

    /// <summary>
    /// Returns -1 rather than throwing for names not in the table: "I_JUMP" gives 0, while a name
    /// never added gives -1.
    /// </summary>
    public int GetGamePadIndex(string key)
    {
        if (gamePadIndex.TryGetValue(key, out int index))
        {
            return index;
        }
        return -1;
    }

    private ControllerIconManager()
    {
        Init();
    }

    /// <summary>
    /// Runs once, from the private constructor.
    /// </summary>
    private void Init()
    {
        // Every change to any action reaches OnDeviceChange, which then filters down to performed
        // actions.
        InputSystem.onActionChange +=
            new Action<object, InputActionChange>(OnDeviceChange);

        keyboardBG = ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/bg_key.png");
        xboxGamePadBG = new Dictionary<string, Sprite>(16);
        // Each atlas sprite whose name is listed below is stored under the gp_ name of the
        // matching Gamepad control, and sprites with other names are skipped. Dictionary.Add
        // throws if the atlas holds two sprites with the same listed name.
        var sprites = ResCenter.Instance.LoadAll<Sprite>("ui/atlas/common/controller_keys.png");
        foreach (var v in sprites)
        {

            var common_str = "gp_";
            switch (v.name)
            {
                case "xbox_x":
                    xboxGamePadBG.Add(common_str + "buttonWest", v);
                    break;
                case "xbox_y":
                    xboxGamePadBG.Add(common_str + "buttonNorth", v);
                    break;
                case "xbox_a":
                    xboxGamePadBG.Add(common_str + "buttonSouth", v);
                    break;
                case "xbox_b":
                    xboxGamePadBG.Add(common_str + "buttonEast", v);
                    break;
                case "xbox_lb":
                    xboxGamePadBG.Add(common_str + "leftShoulder", v);
                    break;
                case "xbox_lt":
                    xboxGamePadBG.Add(common_str + "leftTrigger", v);
                    break;
                case "xbox_rb":
                    xboxGamePadBG.Add(common_str + "rightShoulder", v);
                    break;
                case "xbox_rt":
                    xboxGamePadBG.Add(common_str + "rightTrigger", v);
                    break;
                case "xbox_view":
                    xboxGamePadBG.Add(common_str + "select", v);
                    break;
                case "xbox_menu":
                    xboxGamePadBG.Add(common_str + "start", v);
                    break;
                case "xbox_ls":
                    xboxGamePadBG.Add(common_str + "leftStickPress", v);
                    break;
                case "xbox_rs":
                    xboxGamePadBG.Add(common_str + "rightStickPress", v);
                    break;
                case "xbox_dpad_l":
                    xboxGamePadBG.Add(common_str + "dpad_left", v);
                    break;
                case "xbox_dpad_u":
                    xboxGamePadBG.Add(common_str + "dpad_up", v);
                    break;
                case "xbox_dpad_r":
                    xboxGamePadBG.Add(common_str + "dpad_right", v);
                    break;
                case "xbox_dpad_d":
                    xboxGamePadBG.Add(common_str + "dpad_down", v);
                    break;
                case "xbox_ls_up":
                    xboxGamePadBG.Add(common_str + "ls_up", v);
                    break;
                case "xbox_ls_down":
                    xboxGamePadBG.Add(common_str + "ls_down", v);
                    break;
                case "xbox_ls_right":
                    xboxGamePadBG.Add(common_str + "ls_right", v);
                    break;
                case "xbox_ls_left":
                    xboxGamePadBG.Add(common_str + "ls_left", v);
                    break;
                case "xbox_rs_up":
                    xboxGamePadBG.Add(common_str + "rs_up", v);
                    break;
                case "xbox_rs_down":
                    xboxGamePadBG.Add(common_str + "rs_down", v);
                    break;
                case "xbox_rs_right":
                    xboxGamePadBG.Add(common_str + "rs_right", v);
                    break;
                case "xbox_rs_left":
                    xboxGamePadBG.Add(common_str + "rs_left", v);
                    break;
            }
        }
        // Add throws on a repeated name, so each action name can appear only once here.
        gamePadIndex.Add("I_JUMP", 0);
        gamePadIndex.Add("I_SPRINT", 1);
        gamePadIndex.Add("I_ATTACK1", 2);
        gamePadIndex.Add("I_ATTACK2", 3);
        gamePadIndex.Add("I_TASK", 4);
        gamePadIndex.Add("I_INTERACTION", 5);
        gamePadIndex.Add("I_MAP", 6);
        gamePadIndex.Add("I_COUNT", 17);
        gamePadIndex.Add("I_DOWN", 9);
    }

    /// <summary>
    /// True if any of the 14 d-pad, face, select, start, shoulder or trigger buttons is held. Stick
    /// clicks and stick tilts are not counted here.
    /// </summary>
    private bool AnyGamePadButtonPressed(Gamepad gp)
    {
        bool i_button0 = gp.dpad.left.isPressed;
        bool i_button1 = gp.dpad.right.isPressed;
        bool i_button2 = gp.dpad.up.isPressed;
        bool i_button3 = gp.dpad.down.isPressed;
        bool i_button4 = gp.buttonEast.isPressed;
        bool i_button5 = gp.buttonWest.isPressed;
        bool i_button6 = gp.buttonNorth.isPressed;
        bool i_button7 = gp.buttonSouth.isPressed;
        bool i_button8 = gp.selectButton.isPressed;
        bool i_button9 = gp.startButton.isPressed;
        bool i_button10 = gp.leftShoulder.isPressed;
        bool i_button11 = gp.rightShoulder.isPressed;
        bool i_button12 = gp.leftTrigger.isPressed;
        bool i_button13 = gp.rightTrigger.isPressed;
        return (i_button0 || i_button1 || i_button2 || i_button3 || i_button4 || i_button5 || i_button6 || i_button7 || i_button8
            || i_button9 || i_button10 || i_button11 || i_button12 || i_button13);
    }
    /// <summary>
    /// True while either stick is pushed far enough in one of its four directions to count as
    /// pressed. Stick clicks are not counted.
    /// </summary>
    private bool IsJoyStickPressed(Gamepad gp)
    {
        bool ardrive_left = gp.leftStick.left.isPressed;
        bool ardrive_right = gp.leftStick.right.isPressed;
        bool ardrive_up = gp.leftStick.up.isPressed;
        bool ardrive_down = gp.leftStick.down.isPressed;

        bool i_ardrive0 = gp.rightStick.left.isPressed;
        bool i_ardrive1 = gp.rightStick.right.isPressed;
        bool i_ardrive2 = gp.rightStick.up.isPressed;
        bool i_ardrive3 = gp.rightStick.down.isPressed;
        return ardrive_left || ardrive_right || ardrive_up || ardrive_down || i_ardrive0 || i_ardrive1 || i_ardrive2 || i_ardrive3;
    }
    /// <summary>
    /// Lets OnDeviceChange switch to gamepad mode only while a button or stick direction is
    /// actually held, not merely because an action on the pad was performed.
    /// </summary>
    public bool IsGamePadChanged(Gamepad gp)
    {
        return IsJoyStickPressed(gp) || AnyGamePadButtonPressed(gp);
    }

    /// <summary>
    /// Decides the mode from the device that performed an action. It reapplies every registration
    /// only when the mode actually changes, so repeated input from the same device does nothing
    /// further.
    /// </summary>
    private void OnDeviceChange(object sender, InputActionChange change)
    {
        // onActionChange also reports changes such as enabling, disabling, starting and
        // cancelling; only performed actions count as player input.
        if (change != InputActionChange.ActionPerformed)
            return;
        bool isChanged = false;

        // For this kind of change the sender is the InputAction, and activeControl is the control
        // that triggered it.
        var device = ((InputAction)sender).activeControl.device;
        switch (device.name)
        {
            case "Keyboard":

                if (controller != Controller.Keyboard)
                {
                    controller = Controller.Keyboard;
                    isChanged = true;
                }

                break;
            // Mouse input switches to keyboard mode only while the pointer's press control is
            // held, so moving the mouse alone leaves the gamepad hints in place.
            case "Mouse":

                if (Pointer.current.press.isPressed && controller != Controller.Keyboard)
                {
                    controller = Controller.Keyboard;
                    isChanged = true;
                }

                break;
            default:
                // Gamepads are recognised by substrings of the device name, and the enum member's
                // name is reused as one of those substrings. Any other device leaves the mode
                // unchanged.
                if (device.name.Contains(Controller.DualShock4GamepadHID.ToString()) || device.name.Contains("NSSwitchProControllerHID") || device.name.Contains("XInputControllerWindows"))
                {
                    // Gamepad.current, not the device found above, is the pad checked for held
                    // input.
                    var gp = Gamepad.current;

                    if (IsGamePadChanged(gp))
                    { 
                        if (controller != Controller.Xbox)
                        {
                            controller = Controller.Xbox;
                            isChanged = true;
                        }
                    }
                }
                break;
        }

        if (!isChanged)
        {
            return;
        }
        // Buttons, texts and images are refreshed first and callbacks last, so callbacks run after
        // the visuals already match the new mode.
        ChangeButton();
        ChangeText();
        ChangeImage();
        ChangeAction();

        // The cursor is shown only in keyboard mode.
        Cursor.visible = (controller == Controller.Keyboard);
    }
    /// <summary>
    /// Removes one combined key from all four registries and ignores keys that are missing. For a
    /// button it first hides the ControllerBG_0 to ControllerBG_(n-1) children, stopping if bg is
    /// destroyed, so a reused bg shows no stale gamepad icons.
    /// </summary>
    public void UnRegis(string name)
    {
        if (controllerButtons.ContainsKey(name))
        {
            var button = controllerButtons[name];
            for (int i = 0; !button.bg.IsDestroyed() && i < button.gamePadKey.Length; i++)
            {
                var name1 = "ControllerBG_" + i;
                var tran = button.bg.transform.Find(name1);
                if (tran != null)
                {
                    tran.gameObject.SetActive(false);
                }
            }
            controllerButtons.Remove(name);
        }
        if (controllerTexts.ContainsKey(name))
        {
            controllerTexts.Remove(name);
        }
        if (controllerActions.ContainsKey(name))
        {
            controllerActions.Remove(name);
        }
        if (controllerImages.ContainsKey(name))
        {
            controllerImages.Remove(name);
        }
    }

    /// <summary>
    /// Removes every entry whose combined key contains name anywhere: "Bag" removes "Bag_use" and
    /// also "MyBag_x". Unlike UnRegis, it leaves ControllerBG_ children as they are.
    /// </summary>
    public void UnRegisAll(string name)
    {
        // Uses an index loop with ElementAt instead of foreach, because removing from a Dictionary
        // during a foreach throws. The i-- makes the loop check the same index again after the
        // count shrinks.
        for (int i = 0; i < controllerButtons.Count; i++)
        {
            var key = controllerButtons.Keys.ElementAt(i);
            if (key.Contains(name))
            {
                controllerButtons.Remove(key);
                i--;
            }
        }
        for (int i = 0; i < controllerTexts.Count; i++)
        {
            var key = controllerTexts.Keys.ElementAt(i);
            if (key.Contains(name))
            {
                controllerTexts.Remove(key);
                i--;
            }
        }
        for (int i = 0; i < controllerActions.Count; i++)
        {
            var key = controllerActions.Keys.ElementAt(i);
            if (key.Contains(name))
            {
                controllerActions.Remove(key);
                i--;
            }
        }
        for (int i = 0; i < controllerImages.Count; i++)
        {
            var key = controllerImages.Keys.ElementAt(i);
            if (key.Contains(name))
            {
                controllerImages.Remove(key);
                i--;
            }
        }
    }
    /// <summary>
    /// Replaces any earlier registration under the same combined key, hiding its gamepad icons,
    /// then applies the current mode. keyboardSize overrides the 68x40 keycap size, and
    /// Vector2.zero keeps the default.
    /// </summary>
    public void RegisButton(string name, string key, Image bg, string keyboardKey, Vector2 keyboardSize, params string[] gamePadKey)
    {
        var name1 = name + "_" + key;
        UnRegis(name1);
        controllerButtons.Add(name1, new ControllerButton { bg = bg, keyboardKey = keyboardKey, gamePadKey = gamePadKey, keyboardSize = keyboardSize });
        ChangeIconByName(name + "_" + key);
    }
    /// <summary>
    /// Adds the entry, or updates it in place without calling UnRegis. Old ControllerBG_ children
    /// stay until ChangeIconByName resets them. An existing entry keeps its earlier keyboardSize,
    /// while a new one gets zero and so the default 68x40.
    /// </summary>
    public void RegisButton(string name, string key, Image bg, string keyboardKey, params string[] gamePadKey)
    {
        var name1 = name + "_" + key;
        if (!controllerButtons.ContainsKey(name1))
        {
            controllerButtons.Add(name1, new ControllerButton { bg = bg, keyboardKey = keyboardKey, gamePadKey = gamePadKey });
        }
        else
        {
            // ControllerButton is a struct, so the indexer returns a copy, and the edited copy has
            // to be stored back afterwards.
            var button = controllerButtons[name1];
            button.bg = bg;
            button.keyboardKey = keyboardKey;
            button.gamePadKey = gamePadKey;
            controllerButtons[name1] = button;
        }
        ChangeIconByName(name1);
    }
    /// <summary>
    /// Replaces any earlier registration and sets the label for the current mode at once.
    /// </summary>
    public void RegisText(string name, string key, Text text, string keyboardKey, string gamePadKey)
    {
        var name1 = name + "_" + key;
        UnRegis(name1);
        controllerTexts.Add(name1, new ControllerText { keyboardKey = keyboardKey, gamePadKey = gamePadKey, text = text });
        ChangeTextByName(name1);
    }
    /// <summary>
    /// Runs the callback for the current mode immediately, so the caller's UI starts in the right
    /// state, and runs it again on each later switch. The chosen callback is invoked directly, so
    /// it must not be null.
    /// </summary>
    public void RegisAction(string name, string key, Action keyboardAction, Action gamePadAction)
    {
        var name1 = name + "_" + key;
        UnRegis(name1);
        controllerActions.Add(name1, new ControllerAction { keyboardAction = keyboardAction, gamePadAction = gamePadAction });
        ChangeActionByName(name1);
    }
    /// <summary>
    /// Assigns the sprite for the current mode right away; each later switch loads it again from
    /// its path.
    /// </summary>
    public void RegisImage(string name, string key, Image image, string keyboardPath, string gamePadPath)
    {
        var name1 = name + "_" + key;
        UnRegis(name1);
        controllerImages.Add(name1, new ControllerImage { image = image, keyboardPath = keyboardPath, gamePadPath = gamePadPath });
        ChangeImageByName(name1);
    }
    /// <summary>
    /// Only Keyboard and Xbox run a callback; any other mode value does nothing.
    /// </summary>
    private void ChangeActionByName(string name)
    {
        if (!controllerActions.ContainsKey(name))
        {
            return;
        }
        var action = controllerActions[name];
        switch (controller)
        {
            case Controller.Keyboard:
                action.keyboardAction();
                break;
            case Controller.Xbox:
                action.gamePadAction();
                break;
        }
    }
    private void ChangeImageByName(string name)
    {
        if (!controllerImages.ContainsKey(name))
        {
            return;
        }
        var imageInfo = controllerImages[name];
        // An entry whose Image has been destroyed stays registered but is skipped.
        if (imageInfo.image.IsDestroyed())
        {
            return;
        }
        switch (controller)
        {
            case Controller.Keyboard:
                imageInfo.image.sprite = ResCenter.Instance.Load<Sprite>(imageInfo.keyboardPath);
                break;
            case Controller.Xbox:
                imageInfo.image.sprite = ResCenter.Instance.Load<Sprite>(imageInfo.gamePadPath);
                break;
        }
    }
    private void ChangeTextByName(string name)
    {
        if (!controllerTexts.ContainsKey(name))
        {
            return;
        }
        var textInfo = controllerTexts[name];
        // An entry whose Text has been destroyed stays registered but is skipped.
        if (textInfo.text.IsDestroyed())
        {
            return;
        }
        switch (controller)
        {
            case Controller.Keyboard:
                textInfo.text.text = T.t(textInfo.keyboardKey);
                break;
            case Controller.Xbox:
                textInfo.text.text = T.t(textInfo.gamePadKey);
                break;
        }
    }
    /// <summary>
    /// Refreshes every registered button. ChangeIconByName only reads controllerButtons, so
    /// iterating it with foreach is allowed.
    /// </summary>
    private void ChangeButton()
    {
        foreach (var item in controllerButtons)
        {
            ChangeIconByName(item.Key);
        }
    }
    private void ChangeText()
    {
        foreach (var item in controllerTexts)
        {
            ChangeTextByName(item.Key);
        }
    }
    private void ChangeImage()
    {
        foreach (var item in controllerImages)
        {
            ChangeImageByName(item.Key);
        }
    }
    private void ChangeAction()
    {
        foreach (var item in controllerActions)
        {
            ChangeActionByName(item.Key);
        }
    }
    /// <summary>
    /// Lays out one button hint for the current mode. bg must have at least one Text among its
    /// children: the first is the keycap label, and an optional second is a caption moved to sit
    /// beside the hint.
    /// </summary>
    private void ChangeIconByName(string name)
    {
        if (!controllerButtons.ContainsKey(name))
        {
            return;
        }
        var buttonInfo = controllerButtons[name];
        var image = buttonInfo.bg;
        if (image.IsDestroyed())
        {
            return;
        }
        var imageTran = image.GetComponent<RectTransform>();
        var texts = buttonInfo.bg.GetComponentsInChildren<Text>();
        var text = texts[0];
        var textTran = text.GetComponent<RectTransform>();
        switch (controller)
        {
            case Controller.Keyboard:
                image.enabled = true;
                image.sprite = keyboardBG;
                // A zero keyboardSize means none was given, so the 68x40 keycap is used.
                imageTran.sizeDelta = buttonInfo.keyboardSize != Vector2.zero ? buttonInfo.keyboardSize : new Vector2(68, 40);
                text.enabled = true;
                text.text = T.t(buttonInfo.keyboardKey);
                textTran.anchoredPosition = new Vector2(0, 0);
                text.color = Color.black;
                if (texts.Length > 1)
                {
                    // In keyboard mode the caption sits 150 units to the right of its anchor.
                    texts[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(150, 0);
                }

                // Hides the icons made in gamepad mode. Find returns null for children never
                // created, hence the ?. operator.
                for (int i = 0; i < buttonInfo.gamePadKey.Length; i++)
                {
                    image.transform.Find("ControllerBG_" + i)?.gameObject.SetActive(false);
                }
                break;
            case Controller.Xbox:
                // The keycap background is hidden because gamepad icons are separate child Images.
                // With no gamepad keys the method returns here.
                image.enabled = false;
                if (buttonInfo.gamePadKey.Length == 0) return;
                image.sprite = xboxGamePadBG[buttonInfo.gamePadKey[0]];

                // Every ControllerBG child is hidden first, so a hint with fewer keys than before
                // shows no leftover icons.
                for (int i = 0; i < image.transform.childCount; i++)
                {
                    var child = image.transform.GetChild(i);
                    if (child.name.Contains("ControllerBG"))
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                // Each key gets a 40x40 child named ControllerBG_i, created on first use and
                // placed 40*i to the right, so three keys sit at x 0, 40 and 80. Existing children
                // are only reactivated and given a new sprite.
                for (int i = 0; i < buttonInfo.gamePadKey.Length; i++)
                {
                    var name1 = "ControllerBG_" + i;
                    var tran = image.transform.Find(name1) as RectTransform;
                    if (tran == null)
                    {
                        tran = new GameObject(name1, typeof(Image)).transform as RectTransform;
                        tran.SetParent(image.transform);
                        tran.localScale = Vector3.one;
                        tran.sizeDelta = new Vector2(40, 40);
                        tran.anchoredPosition3D = Vector3.right * 40 * i;
                    }
                    else
                    {
                        tran.gameObject.SetActive(true);
                    }
                    tran.GetComponent<Image>().sprite = xboxGamePadBG[buttonInfo.gamePadKey[i]];
                }

                // bg is sized to fit the row of icons: two keys give 80x40.
                imageTran.sizeDelta = new Vector2(40 * buttonInfo.gamePadKey.Length, 40);
                if (texts.Length > 1)
                {
                    // The caption's x is 80, plus 20 when there is more than one key, plus 40 per
                    // key. One key gives 120, two give 180, three give 220.
                    texts[1].rectTransform.anchoredPosition = new Vector2(40 * 2 + 20 * (buttonInfo.gamePadKey.Length > 1 ? 1 : 0) + buttonInfo.gamePadKey.Length * 40, 0);
                }

                text.enabled = false;
                break;
        }
    }

    /// <summary>
    /// Returns null instead of throwing for names not loaded from the atlas.
    /// </summary>
    public Sprite GetGamePadIcon(string key)
    {
        if (xboxGamePadBG.TryGetValue(key, out Sprite sprite))
        {
            return sprite;
        }
        return null;
    }

    /// <summary>
    /// Builds the gp_ name for the control at idx in InputManager.Instance.arrGP: the control name,
    /// prefixed with dpad_, ls_ or rs_ when its parent is the d-pad or a stick. The d-pad's left
    /// gives "gp_dpad_left", the left stick's up gives "gp_ls_up" and buttonSouth gives
    /// "gp_buttonSouth". An empty slot gives null.
    /// </summary>
    public string GetGamepadBtnName(int idx)
    {
        InputManager inputMgr = InputManager.Instance;
        if (inputMgr.arrGP[idx] == null) return null;

        string itemName;
        itemName = inputMgr.arrGP[idx].name;

         string space = "";
        if (inputMgr.arrGP[idx].parent != null)
        {
            if (inputMgr.arrGP[idx].parent.name == "dpad")
            {
                space = "dpad_";
            }
            else if (inputMgr.arrGP[idx].parent.name == "leftStick")
            {
                space = "ls_";
            }
            else if (inputMgr.arrGP[idx].parent.name == "rightStick")
            {
                space = "rs_";
            }
        }

        itemName = "gp_" + space + itemName;

        return itemName;
    }

    /// <summary>
    /// Turns a gp_ name back into its atlas sprite name, the reverse of the table in Init. A null
    /// or unmatched name is returned unchanged.
    /// </summary>
    public string getGamepadBtnSpriteName(int idx)
    {
        string name = GetGamepadBtnName(idx);
        switch (name)
        {
            case "gp_buttonWest": name = "xbox_x"; break;
            case "gp_buttonNorth": name = "xbox_y"; break;
            case "gp_buttonSouth": name = "xbox_a"; break;
            case "gp_buttonEast": name = "xbox_b"; break;
            case "gp_leftShoulder": name = "xbox_lb"; break;
            case "gp_leftTrigger": name = "xbox_lt"; break;
            case "gp_rightShoulder": name = "xbox_rb"; break;
            case "gp_rightTrigger": name = "xbox_rt"; break;
            case "gp_select": name = "xbox_view"; break;
            case "gp_start": name = "xbox_menu"; break;
            case "gp_leftStickPress": name = "xbox_ls"; break;
            case "gp_rightStickPress": name = "xbox_rs"; break;
            case "gp_dpad_left": name = "xbox_dpad_l"; break;
            case "gp_dpad_up": name = "xbox_dpad_u"; break;
            case "gp_dpad_right": name = "xbox_dpad_r"; break;
            case "gp_dpad_down": name = "xbox_dpad_d"; break;
            case "gp_ls_up": name = "xbox_ls_up"; break;
            case "gp_ls_down": name = "xbox_ls_down"; break;
            case "gp_ls_right": name = "xbox_ls_right"; break;
            case "gp_ls_left": name = "xbox_ls_left"; break;
            case "gp_rs_up": name = "xbox_rs_up"; break;
            case "gp_rs_down": name = "xbox_rs_down"; break;
            case "gp_rs_right": name = "xbox_rs_right"; break;
            case "gp_rs_left": name = "xbox_rs_left"; break;
        }
        return name;
    }
}
