/*
 * Drives the player character. Update refreshes the active weapon and spell from the two-slot
 * lists by weaponIndex, then handles death, attacks, interaction, weapon swap and timers, while
 * FixedUpdate applies movement and animation state. The animator's BlendX and BlendY floats double
 * as the facing direction, which attack aiming, weapon graphics, interaction raycasts and
 * room-entry nudges all read. attackCooldown, stuckTime and invulTime count down in seconds and
 * gate movement, attacks and damage. Room triggers retarget the camera, record the current room
 * and switch that room's enemies on and off, while pickups change equipment, resources and coins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class player : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private Material material;
    /// <summary>
    /// Units per second along each axis; diagonal input uses 0.7 of it per axis.
    /// </summary>
    public float moveSpeed;

    /// <summary>
    /// Retargeted to the occupied room's trigger in OnTriggerStay2D.
    /// </summary>
    private CameraFollow cam;

    //attack stuff
    public GameObject weapon;
    /// <summary>
    /// The active slot's spell; it may be null, and casting then does nothing.
    /// </summary>
    public GameObject spell;
    public GameObject noManaParticle;
    /// <summary>
    /// Seconds left before the next attack or spell and before free movement resumes; set from the
    /// equipment's cooldown and counted down in Attack.
    /// </summary>
    [HideInInspector]
    public float attackCooldown;
    /// <summary>
    /// Indexed by weaponIndex; a melee attack needs the active slot's value to be exactly zero, and
    /// this class only reads it.
    /// </summary>
    public float[] weaponCooldowns = new float[2];

    public Sprite headIcon;
    public int maxHp;
    /// <summary>
    /// Clamped to maxHp by health pickups; CheckDeath treats zero or below as death and sets it to
    /// 0.
    /// </summary>
    public int hp;
    /// <summary>
    /// Capped at maxMana by GainMana and mana pickups; casting needs at least the spell's manaCost.
    /// </summary>
    public int mana;
    public int maxMana;

    //invulnerability frames...
    [HideInInspector]
    public float invulTime;
    public float invulTimeMax;

    //materials...
    private SpriteRenderer sprite;

    /// <summary>
    /// Seconds during which movement, melee attacks, NPC talk and teleporter use are blocked; only
    /// ReceiveDamage sets it, and only when knockback is nonzero.
    /// </summary>
    [HideInInspector]
    public float stuckTime;

    /// <summary>
    /// Prefab spawned by DisplayWeaponGraphic; it must carry a WeaponDisplay.
    /// </summary>
    public GameObject weaponGraphic;

    //equipment...
    public GameObject[] weaponList;
    /// <summary>
    /// Parallel to weaponList: slot i's spell belongs to weapon slot i and switches with it. Both
    /// arrays are read at indices 0 and 1, so each needs two entries.
    /// </summary>
    public GameObject[] spellList;
    /// <summary>
    /// The active slot, 0 or 1; SwapWeaponIndex toggles it, and it is set to 1 when a picked-up
    /// weapon fills an empty second slot.
    /// </summary>
    [HideInInspector]
    public int weaponIndex;

    /// <summary>
    /// Instantiated to drop the replaced weapon when both slots are full.
    /// </summary>
    public GameObject PickUpPrefab;

    /// <summary>
    /// Set by CheckDeath; it blocks movement and attacks, and nothing in this class clears it.
    /// </summary>
    [HideInInspector]
    public bool dead;

    /// <summary>
    /// Incremented by rope pickups.
    /// </summary>
    public int rope;

    /// <summary>
    /// Raised by coin pickups and lowered by priced pickups in PickUpItem.
    /// </summary>
    public int coins;

    [HideInInspector]
    public bool invertSwings;

    /// <summary>
    /// The last room whose trigger the player stayed in; GetRoom returns it, and leaving a trigger
    /// does not clear it.
    /// </summary>
    [HideInInspector] private GameObject currentRoom;

    public DialogueList dialogues;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();
        // The camera object must be named Main Camera and carry CameraFollow.
        cam = GameObject.Find("Main Camera").GetComponent<CameraFollow>();

        // Cached so ProcessInvulnerability can tint it.
        material = sprite.material;

        // Needs a Canvas with a UIStats child in the scene.
        GameObject.Find("Canvas").transform.Find("UIStats").gameObject.SetActive(true);

        // The loadout chosen on the character select, when the game was started from there.
        GameObject holder = GameObject.Find("CharacterInfoHolder");
        // Without the holder, the lists assigned in the inspector are kept.
        if (holder != null) {
            CharacterInfoHolder loadout = holder.GetComponent<CharacterInfoHolder>();
            // Cloned so that swaps and pickups edit the player's own arrays, not the holder's.
            weaponList = (GameObject[])loadout.weaponList.Clone();
            spellList = (GameObject[])loadout.spellList.Clone();
        }

        // weaponList must be non-empty here; a null spell at slot 0 is allowed.
        weapon = weaponList[0];
        spell = spellList[0];
    }

    // Update is called once per frame
    void Update()
    {
        //set weapon > manage weapon states.
        weapon = weaponList[weaponIndex];
        // Reassigned every frame, so changes that pickups make to the lists take effect on the
        // next frame.
        spell = spellList[weaponIndex];

        // CheckDeath runs first, so a player who died this frame already has dead set when Attack
        // checks it.
        CheckDeath();
        Attack();
        CheckInteraction();
        CheckWeaponSwap();

        ProcessInvulnerability();
    }

    private void LateUpdate()
    {
    }

    /// <summary>
    /// Adds manaGain and clamps at maxMana, so mana 8 with max 10 plus 5 gives 10. A negative value
    /// is not floored.
    /// </summary>
    public void GainMana(int manaGain) {
        mana += manaGain;
        if (mana > maxMana) {mana = maxMana;}
    }

    /// <summary>
    /// Swaps only on button release and only when the second slot holds a weapon, so a one-weapon
    /// loadout stays on slot 0.
    /// </summary>
    void CheckWeaponSwap() {
        if (Input.GetButtonUp("WeaponSwap") && weaponList[1] != null) {
            //player swaps weapon.
            //has to also swap respective spells.
            SwapWeaponIndex();
            weapon = weaponList[weaponIndex];
            spell = spellList[weaponIndex];
        }
    }

    /// <summary>
    /// Toggles between 0 and 1; any other index is left unchanged.
    /// </summary>
    void SwapWeaponIndex() {
        switch (weaponIndex) {
            case 0:
                weaponIndex = 1;
                break;
            case 1:
                weaponIndex = 0;
                break;
        }
    }

    /// <summary>
    /// Collects stats.type, not category, of slot 0 and, if filled, slot 1. DropTable checks a
    /// spell's weaponRequired against this list.
    /// </summary>
    public List<string> GetCurrentWeaponTypes() {
        //returns the weapon categories of the currently equipped weapons
        List<string> categories = new List<string>();
        categories.Add(weaponList[0].GetComponent<EquipmentProperties>().stats.type);
        if (weaponList[1] != null) {
            categories.Add(weaponList[1].GetComponent<EquipmentProperties>().stats.type);
        }
        return categories;
    }

    /// <summary>
    /// Movement runs only with no attack cooldown, not dead and not stuck. While stuck, neither
    /// velocity branch below runs, so knockback velocity from ReceiveDamage carries on.
    /// </summary>
    void FixedUpdate()
    {
        //movement...
        float movementHorizontal = Input.GetAxisRaw("Horizontal");
        float movementVertical = Input.GetAxisRaw("Vertical");

        if (attackCooldown <= 0)
        {
            if (!dead && stuckTime <= 0)
            {
                if (movementVertical != 0 || movementHorizontal != 0)
                {
                    if (movementVertical != 0 && movementHorizontal != 0)
                    {
                        // Diagonals scale each axis to 0.7, so diagonal speed is about 0.99 of
                        // moveSpeed instead of 1.41. These 0.7 values also reach BlendX and
                        // BlendY, where the facing checks compare against them exactly.
                        movementVertical *= 0.7f;
                        movementHorizontal *= 0.7f;
                    }
                    Vector2 movementVector = new Vector2(movementHorizontal * moveSpeed, movementVertical * moveSpeed);
                    rb.velocity =  movementVector;
                    // The blends are only written while moving, so they keep the last direction
                    // and act as the facing while idle.
                    anim.SetFloat("BlendX", movementHorizontal);
                    anim.SetFloat("BlendY", movementVertical);
                    anim.Play("Moving");
                }
            }
        }
        
        // While an attack cooldown runs, the player is held still in the attack animation.
        if (attackCooldown > 0 && !dead && stuckTime <= 0)
        {
            anim.Play("Attacking");
            rb.velocity = new Vector2(0,0);
        }
        else if (movementVertical == 0 && movementHorizontal == 0 && !dead && stuckTime <= 0)
        {
            // With no input the player stops at once, with no deceleration.
            rb.velocity = new Vector2(0,0);
            anim.Play("Idle");
        }
    }

    /// <summary>
    /// Places the graphic at the player's position, offset by the four-way facing from GetRotation
    /// and rotated by GetWeaponRotation; despawnTime is passed to its WeaponDisplay.
    /// </summary>
    public void DisplayWeaponGraphic(float despawnTime) {
        //spawns an object with the weapon's sprite with a despawn time
        //used for auto weapon and for general UI. 
        Vector2 back = GetRotation();
        float rot = GetWeaponRotation();
        GameObject item = Instantiate(weaponGraphic, (Vector2)transform.position + back, Quaternion.Euler(0, 0, rot));
        item.GetComponent<WeaponDisplay>().despawnTime = despawnTime;
    }
 
    /// <summary>
    /// Maps facing to degrees: up gives 0, right and both right diagonals give 270, down gives 180,
    /// left and both left diagonals give 90, and idle (0,0) falls through to 0. For example, BlendX
    /// 0.7 with BlendY -0.7 gives 270.
    /// </summary>
    float GetWeaponRotation() {
        float rot;
        float x = anim.GetFloat("BlendX");
        float y = anim.GetFloat("BlendY");
        if (y == 1) {rot = 0;}
        else if (x == 1 || (x == 0.7f && y == 0.7f) || (y == -0.7f && x == 0.7f)) {rot = 270;}
        else if (y == -1) {rot = 180;}
        else if (x == -1 || (x == -0.7f && y == 0.7f) || (y == -0.7f && x == -0.7f)) {rot = 90;}
        else {rot = 0;}

        return rot;
    }

    /// <summary>
    /// Runs every physics step while the player is inside a room trigger, so the camera target,
    /// currentRoom and enemy activation are reasserted continuously. The trigger's parent must hold
    /// a Room.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision) {
        GameObject collidedObject = collision.gameObject;
        if (collidedObject.CompareTag("RoomTrigger")) {
            Room room = collidedObject.transform.parent.GetComponent<Room>();

            cam.followableObject = collidedObject;

            currentRoom = collidedObject.transform.parent.gameObject;

            //enables the room's enymes while the player is in at the moment
            //so that the player doesnt try and chase enemies from liek 3 rooms back.
            room.ToggleEnemies(true);
        }
    }

    /// <summary>
    /// In 4CD mode this returns a single-axis vector and prefers horizontal, so facing (0.7, -0.7)
    /// gives (0.7, 0). Any other mode returns both blends unchanged.
    /// </summary>
    public Vector2 GetRotation(string mode = "4CD") {
        if (mode == "4CD") {
            if (anim.GetFloat("BlendX") != 0) {
                return new Vector2(anim.GetFloat("BlendX"), 0);
            }
            else if (anim.GetFloat("BlendY") != 0) {
                return new Vector2(0, anim.GetFloat("BlendY"));
            }
            else {return new Vector2(0, 0);}
        }
        else {
            return new Vector2(anim.GetFloat("BlendX"), anim.GetFloat("BlendY"));
        }  
    }

    /// <summary>
    /// Room compares this with its own gameObject to decide whether to show or hide the boss bar.
    /// </summary>
    public GameObject GetRoom() {
        return currentRoom;
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        GameObject collidedObject = collision.gameObject;

        if (collidedObject.CompareTag("PickUp")) {
            // Pickups that require interaction are left for CheckInteraction.
            if (!collidedObject.GetComponent<PickUp>().requiresInteraction) {
                PickUpItem(collidedObject); //no touchy if it requires interacting...
            }
        }
        else if (collidedObject.tag == "RoomTrigger") {
            // Entering a room trigger nudges the player 0.7 units along the four-way facing, so
            // facing right moves x from 5 to 5.7. A diagonal facing moves only 0.49 horizontally.
            transform.position = transform.position + (Vector3)GetRotation() * 0.7f;
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        GameObject collidedObject = collision.gameObject;

        if (collidedObject.CompareTag("RoomTrigger")) {
            // Leaving the trigger deactivates that room's enemies, enemy edges and item spawners
            // through ToggleEnemies.
            collidedObject.transform.parent.gameObject.GetComponent<Room>().ToggleEnemies(false);
        }
    }
    
    /// <summary>
    /// Melee wins over casting in the same frame. Both need attackCooldown at or below zero and a
    /// living player; melee also needs the player not stuck and the slot cooldown at zero.
    /// </summary>
    void Attack()
    {   
        float attackInput = Input.GetAxisRaw("Attack");
        float castSpellInput = Input.GetAxisRaw("Cast Spell");

        if (attackInput > 0 && attackCooldown <= 0 && !dead && stuckTime <= 0 && weaponCooldowns[weaponIndex] == 0)
        {
            EquipmentStats stats = weapon.GetComponent<EquipmentProperties>().stats;
            // GetAttackCooldown sums the startup, use and end times when the phase system
            // auto-calculates, and otherwise returns attackCooldownInflicted.
            attackCooldown = stats.GetAttackCooldown();

            float weaponRotation = 0;
            Vector3 offsetPosition = new Vector3(0, 0, 0);

            float blendX = anim.GetFloat("BlendX");
            float blendY = anim.GetFloat("BlendY");

            // The weapon spawns one unit from the player toward the facing, rotated as in
            // GetWeaponRotation. An idle or unmatched facing keeps a zero offset and 0 rotation.
            if (blendY == 1) {weaponRotation = 0; offsetPosition = new Vector3(0, 1, 0);}
            else if (blendX == 1 || (blendX == 0.7f && blendY == 0.7f) || (blendY == -0.7f && blendX == 0.7f)) {weaponRotation = 270; offsetPosition = new Vector3(1, 0, 0);}
            else if (blendY == -1) {weaponRotation = 180; offsetPosition = new Vector3(0, -1, 0);}
            else if (blendX == -1 || (blendX == -0.7f && blendY == 0.7f) || (blendY == -0.7f && blendX == -0.7f)) {weaponRotation = 90; offsetPosition = new Vector3(-1, 0, 0);}

            Instantiate(weapon, transform.position + offsetPosition, Quaternion.Euler(0, 0, weaponRotation));
        }
        else if (castSpellInput > 0 && attackCooldown <= 0 && !dead && spell != null)
        {
            EquipmentStats stats = spell.GetComponent<EquipmentProperties>().stats;
            if (mana >= stats.manaCost) {
                attackCooldown = stats.GetAttackCooldown();

                float weaponRotation = 0;
                Vector3 offsetPosition = new Vector3(0, 0, 0);

                float blendX = anim.GetFloat("BlendX");
                float blendY = anim.GetFloat("BlendY");

                // Spells use the same rotation table, but offsetPosition stays zero, so they spawn
                // at the player's position.
                if (blendY == 1) {weaponRotation = 0;}
                else if (blendX == 1 || (blendX == 0.7f && blendY == 0.7f) || (blendY == -0.7f && blendX == 0.7f)) {weaponRotation = 270;}
                else if (blendY == -1) {weaponRotation = 180;}
                else if (blendX == -1 || (blendX == -0.7f && blendY == 0.7f) || (blendY == -0.7f && blendX == -0.7f)) {weaponRotation = 90;}

                Instantiate(spell, transform.position + offsetPosition, Quaternion.Euler(0, 0, weaponRotation));
            }
            else {
                // A short cooldown with a particle limits failed casts to about one every 0.2
                // seconds while the button is held.
                attackCooldown = 0.2f;
                Instantiate(noManaParticle, transform.position, Quaternion.identity);
            }
        }

        if (attackCooldown > 0)
        {
            // The cooldown can end slightly below zero, which the <= 0 checks accept.
            attackCooldown -= 1 * Time.deltaTime;
        }
    }

    /// <summary>
    /// On the press frame, casts 1.5 units along the full facing vector and handles each hit in the
    /// returned order. Teleporters, interaction pickups and chests are all triggered until an NPC
    /// is reached.
    /// </summary>
    void CheckInteraction() {
        if (Input.GetButtonDown("Interact")) {
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, new Vector2(anim.GetFloat("BlendX"), anim.GetFloat("BlendY")), 1.5f);
            foreach (RaycastHit2D hit in hits) {
                GameObject hitObject = hit.collider.gameObject;
                if (hitObject.tag == "NPC" && stuckTime <= 0) {
                    NPCProperties npc = hitObject.GetComponent<NPCProperties>();
                    npc.dialogue.BeginDialogue(hitObject);
                    // Returning here ignores any hits after the NPC for this press.
                    return;
                }
                else if (hitObject.tag == "Teleporter" && stuckTime <= 0) {
                    Teleporter tp = hitObject.GetComponent<Teleporter>();
                    tp.Interact();
                }
                else if (hitObject.tag == "PickUp") {
                    if (hitObject.GetComponent<PickUp>().requiresInteraction) {
                        PickUpItem(hitObject);
                    }
                }
                else if (hitObject.tag == "Treasure") {
                    TreasureInfo chest = hitObject.GetComponent<TreasureInfo>();
                    chest.OpenChest();
                }
            }
        }
    }
    
    /// <summary>
    /// Applies the item only when coins cover its price. Destroy is deferred to the end of the
    /// frame, so the PickUp can still be read for the charge afterwards. With coins 10 and price 4,
    /// the item is applied and coins drop to 6; with coins 3, nothing happens.
    /// </summary>
    void PickUpItem(GameObject itemDrop) {
        GameObject item = itemDrop.GetComponent<PickUp>().item;

        if (coins >= itemDrop.GetComponent<PickUp>().price) {
            if (item.CompareTag("Weapon")) {
                //first we check if the player has a weapon in slot 2.
                //if there is no weapon in slot 2...
                //equip to slot 2 and go to slot 2...
                
                if (weaponList[1] == null) { //assumes the 0th index is filled
                    //equips the weapon item into weaponList
                    weaponList[1] = item;
                    // The new weapon in slot 2 becomes active, and a spell already in slot 2 is
                    // cleared unless its weaponRequired matches the new weapon's type.
                    weaponIndex = 1;
                    if (spellList[1] != null && spellList[1].GetComponent<EquipmentProperties>().stats.weaponRequired != weaponList[1].GetComponent<EquipmentProperties>().stats.type) {
                        spellList[1] = null;
                    }
                }
                else {
                    //instantiate an instance of a pickup with the weapon being dropped...
                    GameObject droppedWeapon = Instantiate(PickUpPrefab, transform.position, Quaternion.identity);
                    // The old weapon drops as an interaction-only pickup, so the trigger does not
                    // swap it straight back while the player is standing on it.
                    droppedWeapon.GetComponent<PickUp>().requiresInteraction = true;
                    // weapon is the active slot's weapon, the one being replaced.
                    droppedWeapon.GetComponent<PickUp>().item = weapon;

                    weaponList[weaponIndex] = item; //puts the new weapon in that slot.
                    //sets the current spell (if it exists) to null if it doesnt match the weapon.
                    if (spellList[weaponIndex] != null && spellList[weaponIndex].GetComponent<EquipmentProperties>().stats.weaponRequired != weaponList[weaponIndex].GetComponent<EquipmentProperties>().stats.type) {
                        spellList[weaponIndex] = null;
                    }
                }
            }
            else if (item.CompareTag("Spell")) {
                // A spell is only stored when its weaponRequired equals the current weapon's type;
                // otherwise it stays where it lies and costs nothing.
                if (item.GetComponent<EquipmentProperties>().stats.weaponRequired == weapon.GetComponent<EquipmentProperties>().stats.type) { //if they match.
                    // Overwrites any spell already in the active slot without dropping it.
                    spellList[weaponIndex] = item;
                }
                else {
                    // Returning skips both destroying the pickup and charging its price.
                    return;
                }
            }
            else if (item.tag == "Mana") {
                // Mana, health and coin amounts all come from the pickup's manaProperties.
                mana += itemDrop.GetComponent<PickUp>().manaProperties.manaValue;
                if (mana > maxMana) {mana = maxMana;}
            }
            else if (item.tag == "Health") {
                hp += itemDrop.GetComponent<PickUp>().manaProperties.healthValue;
                if (hp > maxHp) {hp = maxHp;}
            }
            else if (item.tag == "Coin") {
                coins += itemDrop.GetComponent<PickUp>().manaProperties.coinValue;
            }
            else if (item.tag == "Rope") {
                rope += 1;
            }

            // Permanent pickups stay after use.
            if (!itemDrop.GetComponent<PickUp>().permanent) {
                Destroy(itemDrop);
            }
        }

        // The price is charged after the item is applied and only if coins still cover it. An
        // unaffordable pickup fails the same check here, so nothing is charged.
        if (itemDrop.GetComponent<PickUp>().price > 0) {
            if (coins >= itemDrop.GetComponent<PickUp>().price) {coins -= itemDrop.GetComponent<PickUp>().price;}
        }
    }

    //an entity getting attacked
    public void ReceiveDamage(int damage, float invulTimeInflicted = 1, float stuckTimeInflicted = 0, float knockback = 0, Vector2? direction = null)
    {
        // A null direction becomes zero, so knockback then simply stops the player.
        if (direction == null)
        {
            direction = new Vector2(0, 0);
        }

        // Damage is ignored while invulTime is positive, and each accepted hit restarts
        // invulnerability, by default for 1 second.
        if (invulTime <= 0) {
            hp -= damage;
            invulTime = invulTimeInflicted;
            // The stun applies only with nonzero knockback, so stuckTimeInflicted alone does
            // nothing.
            if (knockback != 0) {
                stuckTime = stuckTimeInflicted;
                rb.velocity = direction.Value * knockback;
            }
        }
    }

    /// <summary>
    /// Runs every frame while hp is zero or below, replaying Dead and reactivating the game-over UI
    /// each time. A positive X axis loads scene index 2.
    /// </summary>
    void CheckDeath() {
        if (hp <= 0) {
            hp = 0;
            anim.Play("Dead");
            dead = true;
            rb.velocity = new Vector2(0, 0);
            GameObject.Find("Canvas").transform.Find("RestartTip").gameObject.SetActive(true);
            GameObject.Find("Canvas").transform.Find("GameOverText").gameObject.SetActive(true);

            if (Input.GetAxisRaw("X") > 0) {SceneManager.LoadScene(2);}
        }
    }

    /// <summary>
    /// Tints the player red while invulnerable and restores white on the frame the timer runs out.
    /// </summary>
    void ProcessInvulnerability() {
        if (invulTime > 0) {
            invulTime -= 1 * Time.deltaTime;
            if (invulTime > 0) {
                //color the sprite to inidcate danger...? > red...
                material.SetColor("_Color", new Color(0.7075472f, 0.1368369f, 0.1368369f, 0.6f));
            }
            else {
                // Back to plain white, fully opaque.
                material.SetColor("_Color", new Color(1, 1, 1, 1));
            }

        }
        // Counted down here in Update, while FixedUpdate reads it for movement.
        if (stuckTime > 0) {
            stuckTime -= Time.deltaTime;
        }
    }
}
