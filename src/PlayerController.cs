/*
 * Drives the player character: each frame it reads keys and the mouse to cast four spells at the
 * cursor, attack or inspect what is clicked, or move, and it keeps level, experience, stat points,
 * talent points and the equipped weapon. Awake finds canvas widgets by fixed paths and child
 * order, and the refresh methods copy state into them. Kills feed RewardKill, which repeats
 * LevelUp while experience covers the threshold. Standing in a weapon's trigger and pressing Space
 * swaps the weapon under rightArm and replaces the stat bonuses. SavePlayerProgress writes
 * progress to PlayerPrefs, and Start reads it back through LoadPlayerProgress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : SpellcasterEntity
{
    /// <summary>
    /// Parent of every weapon model; weapons are looked up among its children by name and only the
    /// equipped one is kept active.
    /// </summary>
    public Transform rightArm;
    /// <summary>
    /// Indexed by _weaponRarity, so it needs at least as many entries as the highest rarity a
    /// weapon reports.
    /// </summary>
    public Material[] materials;
    public Sprite noSpellSprite;
    /// <summary>
    /// Taken from the canvas by order, not by name, in Awake.
    /// </summary>
    private Slider hpSlider, xpSlider, enemyHP;
    private Text infoText, strText, agiText, constText, infoItem, talentPoints;
    private GameObject infoBackground, deathPanel, playerMenu, helpMenu, bottomPanel, imgWeapon, sceneSwitchButton, fadeOutObj;
    /// <summary>
    /// Experience needed for the next level; starts at 100 and grows by half each level, e.g. 100,
    /// 150, 225.
    /// </summary>
    private int _needExp;
    /// <summary>
    /// Unspent points for strength, agility and constitution; 6 are granted per level after the
    /// first.
    /// </summary>
    private int _statPoints;
    /// <summary>
    /// Unspent points for spell levels; 2 are granted per level after the first and the value is
    /// clamped at 0.
    /// </summary>
    private int _talentPoints;
    /// <summary>
    /// Layers a left click can hit: the spell layers plus Item and UI.
    /// </summary>
    private int _clickLayerMask;
    /// <summary>
    /// Layers a spell target ray can hit: Default and Enemy.
    /// </summary>
    private int _spellLayerMask;
    /// <summary>
    /// Attack speed factor of the equipped weapon; 1 gives a damage multiplier of 1 in
    /// UpdateWeaponData.
    /// </summary>
    private float _weaponAttSpeed = 1;
    /// <summary>
    /// True while a weapon on the ground is the pickup candidate in _object; the first weapon
    /// trigger touched claims it.
    /// </summary>
    private bool _focusOnObject;
    private GameObject _object;
    /// <summary>
    /// The active child of rightArm; starts as "Low_weapons" and is replaced on pickup or load.
    /// </summary>
    private GameObject _activeWeapon;
    /// <summary>
    /// Object whose details fill the info panel; HideInfo keeps refreshing it until the panel is
    /// cleared.
    /// </summary>
    private GameObject _infoObject;
    /// <summary>
    /// Selects the weapon material and the icon tint; 0 to 4 have a tint.
    /// </summary>
    private int _weaponRarity;
    /// <summary>
    /// True while a HideInfo coroutine is counting down; ShowInfo sets it to false, which cancels
    /// that countdown.
    /// </summary>
    private bool _hidingInfo;

    protected override void Awake()
    {
        // The base Awake runs first so inherited setup exists before the UI is wired.
        base.Awake();

        GameObject UICanvas = GameObject.Find("/Canvas");
        // Includes inactive sliders, so the enemy bar is found even when hidden; the first three
        // sliders in hierarchy order must be the health, experience and enemy bars.
        Slider[] Sliders = UICanvas.GetComponentsInChildren<Slider>(true);
        hpSlider = Sliders[0];
        xpSlider = Sliders[1];
        enemyHP = Sliders[2];

        infoText = GameObject.Find("/Canvas/InfoPanel/InfoText").GetComponent<Text>();
        infoItem = GameObject.Find("/Canvas/InfoPanel/InfoItem").GetComponent<Text>();
        infoBackground = GameObject.Find("/Canvas/InfoPanel/Background");

        deathPanel = GameObject.Find("/Canvas/DeathPanel");
        // Panels and menus are hidden here and shown later by gameplay; LoadPlayerProgress and
        // LevelUp may show the scene switch button again.
        deathPanel.SetActive(false);

        playerMenu = GameObject.Find("/Canvas/PlayerMenu");
        playerMenu.SetActive(false);

        helpMenu = GameObject.Find("/Canvas/HelpMenu");
        helpMenu.SetActive(false);

        infoText.text = null;
        infoItem.text = null;
        enemyHP.gameObject.SetActive(false);
        infoBackground.SetActive(false);

        bottomPanel = GameObject.Find("/Canvas/BottomPanel");

        talentPoints = GameObject.Find("/Canvas/BottomPanel/TalentPoints").GetComponent<Text>();
        talentPoints.text = null;

        imgWeapon = GameObject.Find("/Canvas/BottomPanel/Weapon_part/Image");
        strText = GameObject.Find("/Canvas/BottomPanel/Weapon_part/Strength/Text").GetComponent<Text>();
        agiText = GameObject.Find("/Canvas/BottomPanel/Weapon_part/Agility/Text").GetComponent<Text>();
        constText = GameObject.Find("/Canvas/BottomPanel/Weapon_part/Constitution/Text").GetComponent<Text>();

        sceneSwitchButton = GameObject.Find("/Canvas/Scene_switch");
        sceneSwitchButton.SetActive(false);

        fadeOutObj = GameObject.Find("/Canvas/FadeOut");
        fadeOutObj.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();

        // Each layer index becomes one bit; OR-ing the bits lets a single raycast test several
        // layers.
        _spellLayerMask = 1 << LayerMask.NameToLayer("Default");
        _spellLayerMask |= 1 << LayerMask.NameToLayer("Enemy");
        _clickLayerMask = _spellLayerMask | 1 << LayerMask.NameToLayer("Item");
        _clickLayerMask |= 1 << LayerMask.NameToLayer("UI");

        // Must be set before LoadPlayerProgress, which hides this default weapon before it shows
        // the saved one.
        _activeWeapon = rightArm.Find("Low_weapons").gameObject;

        // Loading comes before the refresh calls so the widgets show the loaded values; with no
        // save they show the current values.
        LoadPlayerProgress();
        RefreshPlayerInfo();
        RefreshTalentPoints();
    }

    protected override void LevelUp(int lvl)
    {
        // Both branches end by filling health and clearing experience; RewardKill relies on _xp
        // being 0 afterwards.
        _lvl = lvl;

        if (lvl == 1)
        {

            // Starting stats; with constitution 20 and no bonus, UpdateMaxHp gives 5 * 20 = 100
            // health.
            _needExp = 100; _strength = 20; _agility = 20; _constitution = 20; _armor = 10; _gold = 0;

            UpdateMaxHp();
            UpdateMinMaxDmg();

            _statPoints = 0; EnableStatIncrease(false);
            _talentPoints = 0; EnableSpellIncrease(false);
        }
        else
        {
            // Threshold grows by half and is rounded, e.g. 150 becomes 225 on the next level.
            _needExp = Mathf.RoundToInt(_needExp * 1.5f);
            _statPoints += 6; EnableStatIncrease(true);
            // Spell buttons appear only for assigned keys; see EnableSpellIncrease.
            _talentPoints += 2; EnableSpellIncrease(true); RefreshTalentPoints();

            StartCoroutine(_hoveringText.DoAnimation("Level Up !"));

            // From level 3 on the scene switch button is shown; IsDead hides it again.
            if (_lvl >= 3)
            {
                // enable scene switching
                sceneSwitchButton.SetActive(true);
            }
        }

        _hp = _maxHp;
        _xp = 0;
    }

    protected override void Update()
    {
        base.Update();

        // While dead, only R (reload the scene) is handled, and the return skips the menus and the
        // spell bar refresh as well.
        if (_hp <= 0)
        {
            if (Input.GetKey(KeyCode.R))
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
            }

            return;
        }

        // The spell keys are tested before the mouse, so a frame with a spell press ignores
        // clicks; a cast needs the cursor ray to hit Default or Enemy within 300 units.
        if (Input.GetKeyDown(KeyCode.Q) && CanUseSpell(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 300, _spellLayerMask))
            {
                ChargeCast(0, hit.point);
            }
        }
        else if (Input.GetKeyDown(KeyCode.W) && CanUseSpell(1))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 300, _spellLayerMask))
            {
                ChargeCast(1, hit.point);
            }
        }
        else if (Input.GetKeyDown(KeyCode.E) && CanUseSpell(2))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 300, _spellLayerMask))
            {
                ChargeCast(2, hit.point);
            }
        }
        else if (Input.GetKeyDown(KeyCode.R) && CanUseSpell(3))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 300, _spellLayerMask))
            {
                ChargeCast(3, hit.point);
            }
        }
        else if (Input.GetKey(KeyCode.Mouse0) && _isAttacking == false)
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 300, _clickLayerMask))
            {
                if (hit.collider.gameObject.tag == "Enemy")
                {
                    ShowInfo(hit.collider.gameObject);
                    StartAttack(hit.collider.gameObject);
                }
                else if (hit.collider.gameObject.layer != LayerMask.NameToLayer("UI"))
                {
                    if (_hidingInfo == false)
                    {
                        StartCoroutine(HideInfo(2));
                    }

                    StartMove(hit.point);
                }
            }
        }
        else if (Input.GetKey(KeyCode.Mouse0) == false)
        {
            if (_isAttacking == true)
            {
                if (_hidingInfo == false)
                {
                    StartCoroutine(HideInfo(2));
                }

                BeStill();
            }

            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 300, _clickLayerMask))
            {
                ShowInfo(hit.collider.gameObject);
            }
        }
        else if (_target && _target.tag != "Enemy" && _isAttacking == true)
        {
            if (_hidingInfo == false)
            {
                StartCoroutine(HideInfo(2));
            }

            BeStill();
        }

        // The else branch prevents one press from opening and then closing the menu in the same
        // frame.
        if (Input.GetKeyDown(KeyCode.C) && playerMenu.activeInHierarchy == false)
        {
            ShowPlayerInfo();
        }
        else if (Input.GetKeyDown(KeyCode.C) && playerMenu.activeInHierarchy == true)
        {
            HidePlayerInfo();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            if (helpMenu.activeInHierarchy == false)
            {
                helpMenu.SetActive(true);
            }
            else
            {
                helpMenu.SetActive(false);
            }
        }

        // Runs every frame so cooldown bars follow the counters.
        RefreshSpellInfo();
    }

    protected override void DoDamage()
    {
        base.DoDamage();

        // Afterwards the enemy bar shows the target's health, but only while the target has an
        // enabled HumanoidEntity.
        if (_target != null)
        {
            if (_target.TryGetComponent(out HumanoidEntity targetScript) && targetScript.enabled)
            {
                enemyHP.value = targetScript.GetHP();
            }
        }
    }

    public override bool TakeDamage(int damage)
    {
        // A player already at 0 or less takes no damage and reports no kill.
        if (_hp <= 0)
        {
            return false;
        }

        // Armor removes armor/200 of the damage: armor 10 turns 40 damage into round(40 * 0.95) =
        // 38.
        _hp -= Mathf.RoundToInt(damage * (1f - _armor / 200f));
        bool result = false;

        // True is returned only for the hit that brings health to 0 or below.
        if (_hp <= 0)
        {
            result = true;
            deathPanel.SetActive(true);
        }

        RefreshPlayerInfo();
        return result;
    }

    protected override IEnumerator IsDead()
    {
        // Disable buttons
        sceneSwitchButton.SetActive(false);

        yield return new WaitForEndOfFrame();
        RefreshPlayerInfo();
    }

    public override void RewardKill(HumanoidEntity targetScript)
    {
        _gold += targetScript.GetGold();
        _xp += targetScript.GetXP();

        // Surplus experience carries over and may cover several levels: needing 100 and gaining
        // 260 gives level 2 with 160 of 150, then level 3 with 10 of 225.
        if (_xp >= _needExp)
        {
            do
            {
                int surplusXp = _xp - _needExp;
                // LevelUp resets _xp to 0, so the surplus is kept aside and added back after the
                // call.
                LevelUp(_lvl + 1);
                _xp += surplusXp;
            }
            while (_xp >= _needExp);
        }

        RefreshPlayerInfo();
    }

    private void ShowInfo(GameObject target)
    {
        // Enemies show name, health bar and background; items on the Item layer show their name,
        // weapons add their bonuses; anything else starts a delayed hide.
        if (target.tag == "Enemy")
        {
            _infoObject = target;
            // Setting this to false makes any running HideInfo stop without clearing the panel.
            _hidingInfo = false;

            HumanoidEntity targetScript = target.GetComponent<HumanoidEntity>();

            infoText.text = targetScript.Identify();
            infoItem.text = null;

            enemyHP.maxValue = targetScript.GetMaxHP();
            enemyHP.value = targetScript.GetHP();

            enemyHP.gameObject.SetActive(true);
            infoBackground.SetActive(true);
        }
        else if (target.layer == LayerMask.NameToLayer("Item"))
        {
            _infoObject = target;
            _hidingInfo = false;

            infoText.text = target.name;
            enemyHP.gameObject.SetActive(false);

            if (target.tag == "Weapon")
            {
                WeaponScript weapon = target.GetComponent<WeaponScript>();
                infoItem.text = "Strength <color=#C8C800FF>+ " + weapon._strengthBonus + "</color> | Agility <color=#C8C800FF>+ "
                            + weapon._agiBonus + "</color> | Constitution <color=#C8C800FF>+ " + weapon._constBonus + "</color>";
                infoBackground.SetActive(true);
            }
            else
            {
                infoItem.text = null;
                // Items other than weapons show only the name, without the background.
                infoBackground.SetActive(false);
            }
        }
        else if (_hidingInfo == false)
        {
            StartCoroutine(HideInfo(2));
        }
    }

    private IEnumerator HideInfo(float time)
    {
        // Counts down `time` seconds once per frame. If ShowInfo runs elsewhere and sets
        // _hidingInfo to false, the loop stops and the panel stays; otherwise it refreshes
        // _infoObject each frame, so the enemy bar stays current, and clears the panel when time
        // runs out.
        _hidingInfo = true;
        bool stopped = false;

        while (time > 0 && !stopped)
        {
            if (!stopped && !_hidingInfo)
            {
                stopped = true;
            }
            else if (_infoObject != null)
            {
                ShowInfo(_infoObject);
                // ShowInfo just set the flag to false; it is set back so the next pass does not
                // take this refresh for an interruption.
                _hidingInfo = true;
            }

            yield return new WaitForEndOfFrame();
            time -= Time.deltaTime;
        }

        // Clears only if the countdown ran to the end without being cancelled.
        if (_hidingInfo == true && !stopped)
        {
            infoText.text = null;
            infoItem.text = null;
            enemyHP.gameObject.SetActive(false);
            infoBackground.SetActive(false);
            _infoObject = null;
            _hidingInfo = false;
        }
    }

    public void ShowPlayerInfo()
    {
        playerMenu.SetActive(true);
    }

    public void HidePlayerInfo()
    {
        playerMenu.SetActive(false);
    }

    private void RefreshPlayerInfo()
    {
        // Used by TakeDamage, RewardKill, the stat methods and others; it updates the health and
        // experience bars and the player menu texts.
        hpSlider.maxValue = _maxHp;
        hpSlider.value = _hp;
        hpSlider.GetComponentInChildren<Text>().text = "Lv. " + _lvl;

        xpSlider.maxValue = _needExp;
        xpSlider.value = _xp;
        xpSlider.GetComponentInChildren<Text>().text = "Exp: " + _xp + "/" + _needExp;

        // Indexes depend on the order of Text components under the player menu, inactive ones
        // included; indexes 7, 9 and 11 are left as they are.
        Text[] texts = playerMenu.GetComponentsInChildren<Text>(true);
        texts[0].text = Identify();
        texts[1].text = "Hp: " + _hp + " / " + _maxHp;
        texts[2].text = "Exp: " + _xp + " / " + _needExp;
        texts[3].text = "Credits: " + _gold;
        texts[4].text = "Min-Max Damage: " + _minDmg + " - " + _maxDmg + " <color=#008000ff>(x" + _damageMultiplier + ")</color>";
        texts[5].text = "Stat points: " + _statPoints;
        texts[6].text = "Strength: " + _strength + " <color=#008000ff>(+" + _strengthBonus + ")</color>";
        texts[8].text = "Agility: " + _agility + " <color=#008000ff>(+" + _agilityBonus + ")</color>";
        texts[10].text = "Constitution: " + _constitution + " <color=#008000ff>(+" + _constitutionBonus + ")</color>";
        texts[12].text = "Armor: " + _armor;
    }

    private void RefreshSpellInfo()
    {
        // Only active sliders are returned, and slider n is matched to spell key n by hierarchy
        // order.
        Slider[] spellSliders = bottomPanel.GetComponentsInChildren<Slider>();
        int counter = 0;

        foreach (Slider slider in spellSliders)
        {
            Spell spell = GetSpell(counter);
            Image image = slider.GetComponentInChildren<Image>();
            Text levelText = slider.GetComponentInChildren<Text>();

            if (spell == null)
            {
                image.sprite = noSpellSprite;
                levelText.text = "N.A.";
            }
            else
            {
                levelText.text = "Lv. " + spell.level;
                image.sprite = spell.spellSprite;

                // A level 0 spell shows a full bar instead of a cooldown.
                if (spell.level == 0)
                {
                    slider.maxValue = 1;
                    slider.value = 1;
                }
                else
                {
                    slider.value = spell.cooldownCount;
                    slider.maxValue = spell.cooldown;
                }
            }

            counter++;
        }
    }

    private void RefreshTalentPoints()
    {
        // Also clamps a negative count to 0 and hides the label when no points are left.
        if (_talentPoints <= 0)
        {
            _talentPoints = 0;
            talentPoints.text = null;
        }
        else
        {
            talentPoints.text = "Talent points: " + _talentPoints;
        }
    }

    public void EnableStatIncrease(bool activate)
    {
        // Includes inactive buttons, so the stat buttons in the closed menu switch too; the first
        // button under the health bar also follows.
        Button[] buttons = playerMenu.GetComponentsInChildren<Button>(true);
        foreach (Button button in buttons)
        {
            if (button.gameObject.tag == "StatsButton")
            {
                button.gameObject.SetActive(activate);
            }
        }

        buttons = hpSlider.GetComponentsInChildren<Button>(true);
        buttons[0].gameObject.SetActive(activate);
    }

    public void EnableSpellIncrease(bool activate)
    {
        Button[] buttons = bottomPanel.GetComponentsInChildren<Button>(true);
        int counter = 0;

        // Button n is treated as spell key n; hiding affects every button, showing only those with
        // an assigned key.
        foreach (Button button in buttons)
        {
            if (activate == false || IsSpellKeyAssigned(counter))
            {
                button.gameObject.SetActive(activate);
            }
            counter++;
        }
    }

    public void IncreaseStr()
    {
        // Spends a point only if one is left; UseStatPoint hides the buttons when the last one is
        // used.
        if (UseStatPoint())
        {
            _strength++;
            UpdateMinMaxDmg();
            RefreshPlayerInfo();
        }
    }

    public void IncreaseAgi()
    {
        if (UseStatPoint())
        {
            _agility++;
            RefreshPlayerInfo();
        }
    }

    public void IncreaseCon()
    {
        if (UseStatPoint())
        {
            _constitution++;
            // UpdateMaxHp refreshes the display, so no separate refresh is needed here.
            UpdateMaxHp();
        }
    }

    public void UpdateMaxHp()
    {
        // Weapon bonus counts toward health: constitution 20 plus bonus 4 gives 5 * 24 = 120.
        // Current health is cut down to the new maximum.
        _maxHp = 5 * (_constitution + _constitutionBonus);

        if (_hp > _maxHp)
        {
            _hp = _maxHp;
        }

        RefreshPlayerInfo();
    }

    public override void BoostStat(float strMultiplier)
    {
        base.BoostStat(strMultiplier);

        RefreshPlayerInfo();
    }

    private bool UseStatPoint()
    {
        if (_statPoints <= 0)
        {
            return false;
        }

        // Reaching 0 hides the stat buttons right away.
        _statPoints--;

        if (_statPoints == 0)
        {
            EnableStatIncrease(false);
        }

        return true;
    }

    public void SpellLevelUp(int spellKey)
    {
        if (_talentPoints <= 0)
        {
            return;
        }

        // A talent point is spent only when LevelUpSpell reports success.
        if (LevelUpSpell(spellKey))
        {
            _talentPoints--;

            if (_talentPoints <= 0)
            {
                _talentPoints = 0;
                EnableSpellIncrease(false);
            }
        }

        RefreshTalentPoints();
    }

    public override void Heal(int heal)
    {
        base.Heal(heal);
        RefreshPlayerInfo();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Potion")
        {
            // A potion restores 30% of maximum health, e.g. 30 of 100, and is destroyed on
            // contact.
            Heal(Mathf.RoundToInt(_maxHp * 0.3f));
            Destroy(other.gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // The first weapon trigger entered becomes the candidate; others are ignored until it is
        // cleared.
        if (_focusOnObject == false && other.gameObject.tag == "Weapon")
        {
            _focusOnObject = true;
            _object = other.gameObject;
        }

        // Space picks the candidate up only while the player is still inside its trigger.
        if (_focusOnObject && _object.GetInstanceID() == other.gameObject.GetInstanceID() && Input.GetKeyDown(KeyCode.Space))
        {
            WeaponScript objectScript = _object.GetComponent<WeaponScript>();

            _activeWeapon.SetActive(false);
            // GetName must match a child of rightArm, since that model is shown rather than the
            // picked-up object.
            _activeWeapon = rightArm.Find(objectScript.GetName()).gameObject;
            _activeWeapon.SetActive(true);

            _weaponRarity = objectScript.GetRarity();
            _weaponAttSpeed = objectScript.GetLocalAttackSpeed();

            // Bonuses replace those of the old weapon; they are not added.
            _agilityBonus = objectScript._agiBonus;
            _strengthBonus = objectScript._strengthBonus;
            _constitutionBonus = objectScript._constBonus;

            // UpdateWeaponData sets _damageMultiplier before UpdateMinMaxDmg runs, and the bonuses
            // are assigned before UpdateMaxHp reads the constitution bonus.
            UpdateWeaponData();
            UpdateMaxHp();
            UpdateMinMaxDmg();

            Destroy(_object);

            // The focus flag is cleared at the end of the frame so the next weapon trigger can
            // become the candidate.
            StartCoroutine(LoseFocus());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Only leaving the candidate's own trigger clears the focus.
        if (_focusOnObject && _object.GetInstanceID() == other.gameObject.GetInstanceID())
        {
            _focusOnObject = false;
            _object = null;
        }
    }

    private void UpdateWeaponData()
    {
        // Rarity speeds attacks by 25% per step on top of the weapon's own factor: rarity 2 at
        // factor 1 gives 1.5.
        _animator.SetFloat("attackSpeed", (1 + _weaponRarity * 0.25f) * _weaponAttSpeed);
        // A weapon factor below 1 raises the multiplier: factor 0.8 gives 1.2.
        _damageMultiplier = 2 - _weaponAttSpeed;

        MeshRenderer[] weaponRenderers = _activeWeapon.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer w in weaponRenderers)
        {
            // Sets sharedMaterial, not material, so the renderers use the shared asset.
            w.sharedMaterial = materials[_weaponRarity];
        }

        Image iconComponent = imgWeapon.GetComponent<Image>();
        // The equipped weapon child needs a SpriteRenderer for the icon and an AudioSource for the
        // slash sound.
        iconComponent.sprite = _activeWeapon.GetComponent<SpriteRenderer>().sprite;

        AudioClip slashSound = _activeWeapon.GetComponent<AudioSource>().clip;
        _slash.clip = slashSound;

        // Rarity values outside 0 to 4 keep the previous tint.
        switch (_weaponRarity)
        {
            case 0:
                iconComponent.color = Color.white;
                break;
            case 1:
                iconComponent.color = new Color32(127, 219, 95, 255);
                break;
            case 2:
                iconComponent.color = new Color32(107, 159, 219, 255);
                break;
            case 3:
                iconComponent.color = new Color32(175, 111, 223, 255);
                break;
            case 4:
                iconComponent.color = new Color32(239, 168, 63, 255);
                break;
        }

        agiText.text = _agilityBonus.ToString();
        strText.text = _strengthBonus.ToString();
        constText.text = _constitutionBonus.ToString();
    }

    private IEnumerator LoseFocus()
    {
        yield return new WaitForEndOfFrame();
        _focusOnObject = false;
    }

    public void SwitchScene()
    {
        SavePlayerProgress();

        // Saving happens before the fade object is activated.
        fadeOutObj.SetActive(true);
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void ErasePlayerProgress()
    {
        // Deletes every PlayerPrefs key, not only the ones this class writes.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public void SavePlayerProgress()
    {
        // Each value is stored under its own key; LoadPlayerProgress reads the same keys.
        PlayerPrefs.SetInt("lvl", _lvl);
        PlayerPrefs.SetInt("strength", _strength);
        PlayerPrefs.SetInt("agility", _agility);
        PlayerPrefs.SetInt("constitution", _constitution);
        PlayerPrefs.SetInt("armor", _armor);
        PlayerPrefs.SetInt("xp", _xp);
        PlayerPrefs.SetInt("gold", _gold);
        PlayerPrefs.SetInt("maxHp", _maxHp);
        PlayerPrefs.SetInt("hp", _hp);
        PlayerPrefs.SetInt("statPoints", _statPoints);
        PlayerPrefs.SetInt("talentPoints", _talentPoints);
        PlayerPrefs.SetInt("needExp", _needExp);

        PlayerPrefs.SetString("weaponName", _activeWeapon.gameObject.name);
        PlayerPrefs.SetInt("weaponRarity", _weaponRarity);
        PlayerPrefs.SetFloat("weaponAttSpeed", _weaponAttSpeed);

        PlayerPrefs.SetInt("strengthBonus", _strengthBonus);
        PlayerPrefs.SetInt("agilityBonus", _agilityBonus);
        PlayerPrefs.SetInt("constitutionBonus", _constitutionBonus);

        // Saves levels for keys Q, W, E and R; GetSpell(0) to GetSpell(3) must not return null
        // here.
        PlayerPrefs.SetInt("Q-SpellLvl", GetSpell(0).level);
        PlayerPrefs.SetInt("W-SpellLvl", GetSpell(1).level);
        PlayerPrefs.SetInt("E-SpellLvl", GetSpell(2).level);
        PlayerPrefs.SetInt("R-SpellLvl", GetSpell(3).level);

        PlayerPrefs.Save();
    }

    public void LoadPlayerProgress()
    {
        // With no saved level nothing is loaded and the current values stay.
        if (PlayerPrefs.HasKey("lvl") == false)
        {
            return;
        }

        _lvl = PlayerPrefs.GetInt("lvl");
        // Scene switching stays unlocked for a loaded level of 3 or more.
        sceneSwitchButton.SetActive(_lvl >= 3);
        _strength = PlayerPrefs.GetInt("strength");
        _agility = PlayerPrefs.GetInt("agility");
        _constitution = PlayerPrefs.GetInt("constitution");
        _armor = PlayerPrefs.GetInt("armor");
        _xp = PlayerPrefs.GetInt("xp");
        _gold = PlayerPrefs.GetInt("gold");
        _maxHp = PlayerPrefs.GetInt("maxHp");
        _hp = PlayerPrefs.GetInt("hp");

        _statPoints = PlayerPrefs.GetInt("statPoints");

        // Buttons follow the loaded point counts.
        if (_statPoints > 0)
        {
            EnableStatIncrease(true);
        }
        else
        {
            EnableStatIncrease(false);
        }

        _talentPoints = PlayerPrefs.GetInt("talentPoints");

        if (_talentPoints > 0)
        {
            EnableSpellIncrease(true);
        }
        else
        {
            EnableSpellIncrease(false);
        }

        _needExp = PlayerPrefs.GetInt("needExp");

        // Load weapon
        string weaponName = PlayerPrefs.GetString("weaponName");
        // The default weapon found in Start is hidden before the saved one is shown.
        _activeWeapon.SetActive(false);
        _activeWeapon = rightArm.Find(weaponName).gameObject;
        _activeWeapon.SetActive(true);

        _weaponRarity = PlayerPrefs.GetInt("weaponRarity");
        _weaponAttSpeed = PlayerPrefs.GetFloat("weaponAttSpeed");

        _strengthBonus = PlayerPrefs.GetInt("strengthBonus");
        _agilityBonus = PlayerPrefs.GetInt("agilityBonus");
        _constitutionBonus = PlayerPrefs.GetInt("constitutionBonus");

        // Recomputes speed, material, icon and labels from the loaded rarity, speed and bonuses.
        UpdateWeaponData();

        // Load spell levels
        string[] spellkeys = new string[] { "Q-SpellLvl", "W-SpellLvl", "E-SpellLvl", "R-SpellLvl" };

        // Spell levels are restored by calling LevelUpSpell once per saved level on key i, from
        // the current spell state.
        for (int i = 0; i < spellkeys.Length; i++)
        {
            int spellLevelCount = PlayerPrefs.GetInt(spellkeys[i]);
            while (spellLevelCount > 0)
            {
                LevelUpSpell(i);
                spellLevelCount--;
            }
        }

        // Recomputes health and damage from the loaded stats, cutting the loaded health down if it
        // exceeds the new maximum.
        UpdateMaxHp();
        UpdateMinMaxDmg();
    }
}
