/*
 * Shows a pet enhancement screen made of three parts: a three-slot scrolling list over the
 * player's pets, a detail panel of enhancement stones for the selected pet, and a button that
 * spends items to enhance that pet. UpdateIndex moves the selection and the visible window from
 * topIndex to bottomIndex. SelectPet then moves the highlight and redraws the list through
 * UpdateItems and the panel through UpdatePetStone. Enhance asks the player data to enhance the
 * selected pet and, on success, blocks further enhancing while a spine animation runs; AnimOver
 * clears the block and redraws. Enhancement values are shown in groups of five, so Count modulo 5
 * picks the stone being filled.
 */
using Google.Protobuf.Collections;
using UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PetEnhancementUI : UIScene {

    public override string PrefabPath => "ui/panel/pet_enhancement/pet_enhancement.prefab";
    public override SceneGroup Group => SceneGroup.FIRST;
    public override bool isFullScreen => false;
    public override bool DestroyWhenClose => true;
    public override bool InterruptEvent => true;
    /// <summary>
    /// Number of visible list slots; the window from topIndex to bottomIndex spans this many pets.
    /// </summary>
    private readonly int realItemCount = 3;

    private SpineGroupControl anim;
    private int index;
    private UICache[] itemCaches;
    private int topIndex;
    private int bottomIndex;
    private List<int> petData;
    /// <summary>
    /// downPress accumulates hold time; isPress is -1 while Up is held, 1 while Down is held and 0
    /// otherwise.
    /// </summary>
    private float downPress;
    private int isPress;
    /// <summary>
    /// isEnhance blocks Enhance during the animation; enhancePetId keeps the enhanced pet so
    /// AnimOver reads its data even if the selection moves meanwhile.
    /// </summary>
    private bool isEnhance;
    private int enhancePetId;

    private UICache bottom_btn;

    protected override void OnUIResLoaded(){
        bottom_btn = uiCache.listGameObject[6].GetComponent<UICache>();
        bottom_btn.listButton[1].onClick.AddListener(Close);
        bottom_btn.listButton[0].onClick.AddListener(Enhance);

        anim = rootGameObject.GetComponent<SpineGroupControl>();

        itemCaches = new UICache[realItemCount];
        bottomIndex = realItemCount - 1;
        // Pets are read once at load; UpdateItems reads realItemCount consecutive entries from
        // topIndex, so the list needs at least that many pets.
        petData = SingletonDataPool<DplPlayer>.Instance.GetAllPet();

        uiCache.listText[6].text = T.t("pet_enhance_tips");

        for (int i = 0; i < realItemCount; i++){
            itemCaches[i] = uiCache.listGameObject[i].GetComponent<UICache>();
        }

        SelectPet(0);

        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    public override void InitLanguage() {
        uiCache.listText[5].text = T.t("fuse_expend") + ":";
        bottom_btn.listText[3].text = T.t("setting_btn_0");
        bottom_btn.listText[4].text = T.t("setting_btn_2");
        bottom_btn.listText[5].text = T.t("back_close");
    }

    /// <summary>
    /// Registers keyboard and gamepad icons for the select, enhance and close actions;
    /// OnUIResLoaded calls this through a 0.01 s timer.
    /// </summary>
    void InitController(){
        var controllerIconManager = ControllerIconManager.Instance;

        controllerIconManager.RegisButton(rootGameObject.name, "Select", bottom_btn.listImage[0], "u_d", "gp_dpad_up", "gp_dpad_down");
        controllerIconManager.RegisButton(rootGameObject.name, "Enhance", bottom_btn.listImage[1], "space", "gp_buttonSouth");
        controllerIconManager.RegisButton(rootGameObject.name, "Close", bottom_btn.listImage[2], "esc", "gp_buttonEast");
    }

    protected override void OnClose(){
        AudioUtil.PlayClick();
    }

    void Enhance(){
        // Presses made while the animation runs are ignored.
        if (isEnhance) return;

        var cfgsacredId = petData[index];
        var result = SingletonDataPool<DplPlayer>.Instance.EnhancementPet(cfgsacredId);
        var cfg = Cfgsacred.Get(cfgsacredId);

        // Negative results mean nothing was enhanced: -3 and -2 name the missing consume[1] or
        // consume[0] item, -4 shows its own message, and any negative result plays a click and
        // returns.
        if (result == -3){
            SysInfoUI.OpenWith(string.Format(T.t("pet_enhance_not_1"), T.t(Cfgitem.Get(cfg.consume[1]).name)));
        }
        if (result == -2){
            SysInfoUI.OpenWith(string.Format(T.t("pet_enhance_not_1"), T.t(Cfgitem.Get(cfg.consume[0]).name)));
        }
        if (result == -4){
            SysInfoUI.OpenWith(T.t("pet_enhance_not_4"));
        }
        if (result < 0){
            AudioUtil.PlayClick();
            return;
        }
        // The pet id is saved because Up and Down still move the selection while the animation
        // plays.
        isEnhance = true;
        enhancePetId = cfgsacredId;

        EnhancementAnim();
    }

    protected override void HandlePress(KeyCode code){
        if (code == KeyCode.Escape){
            Close();
            return;
        }
        if (code == KeyCode.Space){
            Enhance();
            return;
        }
        if (code == KeyCode.UpArrow){
            UpdateIndex(index - 1);
            SelectPet();
            AudioUtil.PlayClick();
            // The direction is recorded after the first step so that Tick can repeat it while the
            // key is held.
            isPress = -1;
            return;
        }
        if (code == KeyCode.DownArrow){
            UpdateIndex(index + 1);
            SelectPet();
            AudioUtil.PlayClick();
            isPress = 1;
            return;
        }
    }

    protected override void HandleRelease(KeyCode code){
        if (code == KeyCode.UpArrow || code == KeyCode.DownArrow){
            isPress = 0;
            downPress = 0;
            return;
        }
    }

    protected override void Tick(float delta){
        if (isPress != 0){
            downPress += delta;
        }
        // Holding Up or Down past 0.6 s starts auto-repeat: each step subtracts 0.1, so further
        // steps follow about every 0.1 s until release resets the counter.
        if (downPress > 0.6f){
            UpdateIndex(index + isPress);
            SelectPet();
            downPress -= 0.1f;
        }
    }

    void UpdateIndex(int _index){
        // gapIndex is taken from the request even when that request is out of range and rejected;
        // the end branches below then pin the window instead of shifting it.
        int gapIndex = _index - index;

        if (_index >= 0 && _index <= petData.Count - 1){
            index = _index;
        }
        // The window scrolls with the selection only in the middle. With 6 pets moving down, index
        // 1 keeps top at 0, indexes 2 and 3 shift top to 1 and 2, index 4 (Count-2) matches no
        // branch so top stays 2, and index 5 pins top to 3. The highlight therefore sits in the
        // middle slot for indexes 1 to 3 and in the bottom slot for 4 and 5.
        if (index > 1 && index < petData.Count - 2){
            topIndex += gapIndex;
            bottomIndex += gapIndex;
        } else if (index <= 1){
            topIndex = 0;
            bottomIndex = realItemCount - 1;
        } else if (index >= petData.Count - 1){
            topIndex = petData.Count - realItemCount;
            bottomIndex = petData.Count - 1;
        }
    }
    void EnhancementAnim(){
        RepeatedField<int> values = SingletonDataPool<DplPlayer>.Instance.petEnhance[petData[index]].Values;
        // The sign of the newest value picks the sound: positive plays Equip_3, otherwise Equip_4;
        // AnimOver does the same with Equip_5 and Equip_6.
        int soundIndex = values[values.Count - 1] > 0 ? 3 : 4;
        Singleton<AudioUtil>.Instance.Play2dEffect($"Sound/Equip_{soundIndex}.mp3", 0);

        UpdateStoneState();

        anim.QuitLoop();
        anim.SequenceGroup(SpineGroupState.ACTIVE);
        // AnimOver is hooked on timeline 2 and removes that timeline itself when it runs.
        anim.AddTimeline(2, 0, 0, AnimOver);
    }
    void AnimOver(){
        isEnhance = false;

        UpdateItems();
        UpdatePetStone();
        RepeatedField<int> values = SingletonDataPool<DplPlayer>.Instance.petEnhance[enhancePetId].Values;
        int soundIndex = values[values.Count - 1] > 0 ? 5 : 6;
        Singleton<AudioUtil>.Instance.Play2dEffect($"Sound/Equip_{soundIndex}.mp3", 0);

        anim.RemoveTimeline(2, 0);
    }

    void SelectPet(int index = -1){
        // -1 means keep the current index; the highlight goes to slot index - topIndex, so the
        // window must already contain the index.
        if (index == -1){
            index = this.index;
        }
        uiCache.listTransform[1].position = itemCaches[index - topIndex].gameObject.transform.position;
        UpdateItems();
        UpdatePetStone();
    }

    void UpdateItems(){
        DplPlayer player = SingletonDataPool<DplPlayer>.Instance;

        for (int i = 0; i < realItemCount; i++){
            // Slot i shows the pet at topIndex + i.
            var cfg = Cfgsacred.Get(petData[i + topIndex]);
            var cache = itemCaches[i];
            var isUnlock = player.IsPetUnlock(cfg.id);

            cache.listImage[6].gameObject.SetActive(isUnlock);
            cache.listGameObject[1].SetActive(!isUnlock);
            cache.listGameObject[2].SetActive(isUnlock);
            // Locked pets only toggle the icon and the locked and unlocked objects; the slot's
            // other texts and images are left as they were.
            if (!isUnlock){
                continue;
            }
            cache.listImage[6].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
            cache.listText[0].text = T.t(Cfgitem.Get(cfg.id).name);
            cache.listText[1].text = $"LV{player.GetPetLevel(cfg.id)}";
            var petEnhance = player.GetEnhance(cfg.id);
            // Five value cells: cells past the stored values show "?" with symbol 0, except the
            // fifth cell, which uses symbol 4.
            for (int j = 0; j < 5; j++){
                int imgState = 0;
                if (j >= petEnhance.Values.Count){
                    cache.listText[j + 2].text = "?";
                    if (j == 4){
                        imgState = 4;
                    }
                    cache.listImage[j + 1].sprite = UIUtil.GetPetEnhanceSymbol(imgState);
                    continue;
                }
                var value = petEnhance.Values[j];
                bool isPositive = value > 0;
                string symbol = isPositive ? "+" : "";
                cache.listText[j + 2].text = $"{symbol}{value}%";
                // Symbol 3 marks one cell: cell 4 when Count is below 5, otherwise cell 4 - Count
                // % 5. For example, Count 7 marks cell 2 and Count 10 marks cell 4. Other cells
                // use 1 for positive values and 2 for zero or negative ones.
                if ((petEnhance.Count < 5 ? 0 : petEnhance.Count % 5) + j == 4){
                    imgState = 3;
                } else if (isPositive){
                    imgState = 1;
                } else if (!isPositive){
                    imgState = 2;
                }

                cache.listImage[j + 1].sprite = UIUtil.GetPetEnhanceSymbol(imgState);
            }

            var damage = player.GetEnhancementPetValue(cfg.id);
            var damageSymbol = GetValueSymbol(damage);
            cache.listText[7].text = string.Format(T.t("pet_enhance_damage"), damageSymbol + damage.ToString());

            // The extra marker is shown only when damage is 1000 or more.
            cache.listGameObject[0].SetActive(damage >= 1000);

            // The fill grows by a quarter per entry after the first: Count 1 gives 0, Count 3
            // gives 0.5 and Count 5 gives 1.
            cache.listImage[0].fillAmount = (petEnhance.Count - 1) / 4.0f;
        }
    }

    public int GetDataStart(int count){
        // Returns the first index of the last group of five. 7 gives 5, and 10 also gives 5
        // because an exact multiple steps back one group; 4 gives 0 and 0 gives 0.
        int result = (int)(count / 5.0f);
        if (count != 0 && count % 5 == 0){
            result--;
        }

        return result * 5;
    }

    // 刷新元素道具数量
    void UpdateElementCount(){
        DplPlayer player = SingletonDataPool<DplPlayer>.Instance;
        var cfg = Cfgsacred.Get(petData[index]);
        var cfgPetEnhance = Cfgpet_enhance.Get(player.GetPetEnhanceID(cfg.id));
        var playerDemoCount = cfg.consume[1];
        var demoCount = cfgPetEnhance.cost[1];
        var demoEle = cfgPetEnhance.cost[0];
        var eleCount = player.soul;
        var demoCountTo = player.GetSackItemCount(playerDemoCount);
        // Each count is coloured green when it meets its cost and red otherwise: text 4 compares
        // player.soul with cost[1], and text 1 compares the sack count of item consume[1] with
        // cost[0].
        var eleSymbol = eleCount >= demoCount ? "00ff00" : "ff0000";
        var demoSymbol = demoCountTo >= demoEle ? "00ff00" : "ff0000";

        uiCache.listText[4].text = $"<color=#{eleSymbol}>{eleCount}</color>/{demoCount}";
        uiCache.listImage[7].sprite = ResCenter.Instance.Load<Sprite>(Cfgitem.Get(cfg.consume[0]).icon);
        uiCache.listImage[6].sprite = ResCenter.Instance.Load<Sprite>(Cfgitem.Get(cfg.consume[1]).icon);
        uiCache.listText[1].text = $"<color=#{demoSymbol}>{demoCountTo}</color>/{demoEle}";
    }


    void UpdatePetStone(){
        var cfgsacredId = petData[index];
        DplPlayer player = SingletonDataPool<DplPlayer>.Instance;
        var cfg = Cfgsacred.Get(cfgsacredId);
        // A locked pet hides every stone, the icons, the value and cost texts, and shows
        // listGameObject[7] instead.
        if (!player.IsPetUnlock(cfg.id)){
            uiCache.listImage[5].gameObject.SetActive(false);
            uiCache.listImage[6].gameObject.SetActive(false);
            uiCache.listGameObject[7].SetActive(true);
            uiCache.listGameObject[8].SetActive(false);
            uiCache.listText[1].text = "";
            uiCache.listText[2].text = "";
            uiCache.listText[3].text = "";
            uiCache.listText[4].text = "";
            uiCache.listText[0].text = "";
            uiCache.listImage[7].gameObject.SetActive(false);
            for (int j = 0; j < 5; j++){
                uiCache.listImage[j].gameObject.SetActive(false);
            }
            return;
        }
        uiCache.listImage[5].gameObject.SetActive(true);
        uiCache.listImage[6].gameObject.SetActive(true);
        uiCache.listImage[7].gameObject.SetActive(true);
        uiCache.listGameObject[8].SetActive(true);
        uiCache.listGameObject[7].SetActive(false);
        var damage = player.GetEnhancementPetValue(cfg.id);
        var damageSymbol = GetValueSymbol(damage);

        uiCache.listText[0].text = $"{damageSymbol}{damage}%";
        uiCache.listImage[5].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);

        var petEnhance = player.GetEnhance(cfg.id);
        // start is Count % 5 and spaceCount is the gap up to the next multiple of five; both are
        // zeroed below five entries, and a full group gives spaceCount 0. With Values holding five
        // or more entries, Count 7 gives start 2 and spaceCount 3, so stones 0 and 1 show
        // Values[3] and Values[4] and stones 2 to 4 are hidden. Count 10 gives 0 and 0, so all
        // five stones are shown.
        var start = petEnhance.Count - (int)(petEnhance.Count / 5.0f) * 5;
        var spaceCount = 5 - petEnhance.Count % 5;

        if (petEnhance.Count < 5){
            start = 0;
            spaceCount = 0;
        }
        spaceCount = spaceCount == 5 ? 0 : spaceCount;

        for (int i = 0; i < 5; i++){
            if ((i >= start && start != 0) || (petEnhance.Values.Count <= 0 || i >= petEnhance.Values.Count)){
                uiCache.listImage[i].gameObject.SetActive(false);
                continue;
            }

            uiCache.listImage[i].gameObject.SetActive(true);
            Sprite sprite;
            // The fifth stone uses sprite 2 whatever its value.
            if (i == 4){
                sprite = UIUtil.GetPetEnhanceStone(2);
            } else {
                sprite = UIUtil.GetPetEnhanceStone(petEnhance.Values[spaceCount + i] > 0 ? 1 : 0);
            }
            uiCache.listImage[i].sprite = sprite;
        }

        uiCache.listText[2].text = "";
        uiCache.listText[3].text = "";
        // The newest value goes to text 3 with a "+" when it is positive, and to text 2 otherwise;
        // the other text stays empty.
        if (petEnhance.Values.Count > 0){
            var lastValue = petEnhance.Values[petEnhance.Values.Count - 1];
            string symbol = lastValue > 0 ? "+" : "";
            string valueStr = $"{symbol}{lastValue}%";
            if (lastValue > 0){
                uiCache.listText[3].text = valueStr;
            } else {
                uiCache.listText[2].text = valueStr;
            }
        }
        UpdateElementCount();
    }

    /// <summary>
    /// Only positive values get a "+"; a negative int already prints its own "-", and zero gets no
    /// sign.
    /// </summary>
    string GetValueSymbol(int value){
        string result = "";
        if (value > 0){
            result = "+";
        }
        return result;
    }

    void UpdateStoneState(){
        var petEnhance = SingletonDataPool<DplPlayer>.Instance.GetEnhance(petData[index]);
        int last = 0;
        if (petEnhance != null){
            // last is the stone being filled, Count % 5 - 1, with a full group (remainder 0)
            // mapping to stone 4; for example, Count 7 gives 1 and Count 5 gives 4.
            last = petEnhance.Count % 5 - 1;
        }

        if (last == -1){
            last = 4;
        }
        // listGameObject[3] is moved onto that stone, and the value texts are cleared until
        // AnimOver redraws the panel.
        uiCache.listGameObject[3].transform.position = uiCache.listImage[last].transform.position;
        uiCache.listText[2].text = "";
        uiCache.listText[3].text = "";

        // Spine group 1 is renamed by the sign of the newest value, picking the up or down
        // animation, and is stored back into anim.group.
        var group = anim.group[1];
        group.name = petEnhance.Values[petEnhance.Values.Count - 1] > 0 ? "active_up" : "active_down";
        anim.group[1] = group;
    }
}
