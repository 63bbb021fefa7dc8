/*
 * A point in an animal box that the animal can walk to, such as food, drink, cleaning, pose or
 * outdoor spots. Each target registers with the AnimalBox on its grandparent and accepts dropped
 * items of its own type. It keeps a fill level that picks which animation clip shows its state.
 */
using UnityEngine;

public class AnimalTarget : TargetObject {

    /// <summary>
    /// Used as the index into AnimalSaveData.fill.
    /// </summary>
    public int id;

    public bool runInsteadOfWalk;

	public bool receiveDropFromBox;

    private AnimalBox box;
    
    private Animation anim;
    
    public AnimalTargetType type = AnimalTargetType.Pose;

    /// <summary>
    /// Current fill level. Food goes up to 3 and other targets up to 1. Clean starts at 1 in an
    /// empty box after Reset.
    /// </summary>
    public int fill = 0;
    

    public GameObject animObject;
    public AnimationClip[] anims;

    public BoxCollider outdoorRange;
    public Vector3 startPos;

    /// <summary>
    /// Stores the start position for Reset and registers with the grandparent's AnimalBox. A
    /// missing box is logged except for Play targets. Clips are added as "ani0", "ani1" and so on,
    /// creating an Animation component if needed.
    /// </summary>
    public void Awake() {
        startPos = transform.position;
        // register at box for target search;
        bool boxFound = false;
        if (transform.parent != null && transform.parent.parent != null) {
            box = (AnimalBox)transform.parent.parent.gameObject.GetComponent(typeof(AnimalBox));
            if (box != null) {
                box.AddTarget(this);
                boxFound = true;
            }
        }
        if (!boxFound && type != AnimalTargetType.Play)
            Debug.LogError("something is wrong with the box hierarchy, that target could not find its box: " + this);



        if (animObject != null) {

            if (animObject.GetComponent<Animation>() != null) {
                anim = animObject.GetComponent<Animation>();
            } else {
                anim = (Animation)animObject.AddComponent(typeof(Animation));
            }


            for (int i = 0; i < anims.Length; i++) {
                anim.AddClip(anims[i], "ani" + i);
            }
        }

        MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
        // Hides the renderer when the mesh is Unity's built-in cube, whose runtime instance
        // carries this name, so marker cubes stay invisible.
        if (filter != null && filter.mesh.name == "Cube Instance") {
            MeshRenderer renderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
            renderer.enabled = false;
        }
    }

    /// <summary>
    /// Indoor targets are the box's stations and pose spots. IsOutside covers Outdoor and Play.
    /// </summary>
    public bool IsInside() {
        return type == AnimalTargetType.Pose || type == AnimalTargetType.Food || type == AnimalTargetType.Sleep || type == AnimalTargetType.Drink || type == AnimalTargetType.Clean ||  
            type == AnimalTargetType.SpecialFood || type == AnimalTargetType.StrokeBrush || type == AnimalTargetType.Touched;
    }

    public bool IsOutside() {
        return type == AnimalTargetType.Outdoor || type == AnimalTargetType.Play;
    }

    public bool IsDoor() {
        return type == AnimalTargetType.Door;
	}

    /// <summary>
    /// Reset to inventory state first, so the item returns whether or not the drop succeeds. An
    /// empty box rejects at once with the fail sound.
    /// </summary>
    public void OnItemDroppedOnBox                  (Item _item) {
        print("dropped item on box:"+box+" item:"+_item);

        _item.SetItemState(ItemState.InventoryItem);
       
        if (box.IsFree()) {
            print("dropping item on a target in an empty box, skipping");
            SoundPlayer.Instance.Play(ESound.Fail);        
            return;
        }

        if (IsItemAllowed(_item)) {
            HandleItem(_item);

        } else {
            print("drop is not allowed on this animal target");
            SoundPlayer.Instance.Play(ESound.Fail); 
        }
    }

    private bool IsItemTypeAllowed(Item _item) {      

        return _item.IsForAnimalType(box.GetAnimal().props.properties.animalType);
    }

    /// <summary>
    /// Checks run in order: the box must hold an animal of a matching type, and the item and target
    /// types must match. Clean also needs room for the dirt bucket, and the target must accept
    /// drops from the box. Each failing check logs and returns false.
    /// </summary>
    private bool IsItemAllowed(Item _item) {
       
        if (box.GetAnimal() == null || !IsItemTypeAllowed(_item)) {
            print("this item is not for the animal type of this box, or the box is empty");
            return false;
        }
        
        AnimalTargetType targetType = _item.template.targetType;

        if(targetType != type) {
            print("targettypes did not match: item:"+_item.template.targetType+" - target:"+ type);
            return false;
        }    
        
		if(targetType == AnimalTargetType.Clean && !CanAddDirtBucket(_item)) {
			Debug.LogWarning("looks like the inventory is full, so we cannot clean");			
            Game.GetMenuController().Notify(LocaManager.GetString("CANNOT_CLEAN_WITH_FULL_INVENTORY")); 
			return false;
		}

		if (!receiveDropFromBox) {
			print("this target does not allow receiving the drop event from the box (ground of the box)"); 
			return false;
		}

        return true;
    }

    /// <summary>
    /// Food allows 3 fills and others 1. At fill 3 a food drop fails, while at fill 0 any drop goes
    /// to 1. After UseItem, a cleaning drop brings the dirt bucket into the inventory. Fawn and
    /// foal boxes use the small sound variants.
    /// </summary>
    private void HandleItem(Item _item) {

        int maxFill = 1;
        if(type == AnimalTargetType.Food) {
            maxFill = 3;
        }
        
        if(fill + 1 > maxFill) {
            print("cannot drop item - maximum reached ("+fill+")");
            SoundPlayer.Instance.Play(ESound.Fail);
            return;
        }

        box.GetAnimal().UseItem(_item);

        if(_item.template.targetType == AnimalTargetType.Clean) {
            Item item = GetDirtBucket();
            item.SetItemState(ItemState.InventoryItem);      
        }

        Vector3 pos = transform.position;
        bool smallAnimal = box.type == AnimalType.Fawn || box.type == AnimalType.Foal;

        switch (type) {
            
			case AnimalTargetType.Clean:
            ESound sound =  smallAnimal ? ESound.AnimalCleaningYumSmall : ESound.AnimalCleaningYum;
            SoundPlayer.Instance.Play(sound, pos);
            break;
			case AnimalTargetType.Food:
            sound = smallAnimal ? ESound.AnimalEatingYumSmall : ESound.AnimalEatingYum;
            SoundPlayer.Instance.Play(sound, pos);
            break;
			case AnimalTargetType.Drink:
            sound = smallAnimal ? ESound.AnimalDrinkingYumSmall : ESound.AnimalDrinkingYum;
            SoundPlayer.Instance.Play(sound, pos);
            break;
        }

        fill++;
      
        PlayFillAni();
        
    }

    /// <summary>
    /// At fill 0, the first clip is sampled at its start and stopped, which shows the empty pose.
    /// Higher fills play their clip.
    /// </summary>
    public void PlayFillAni() {
        if (anim != null) {
            string animName = GetAnimName();
            if(fill <= 0) {
                this.anim.Play(animName);
                this.anim.Sample();
                this.anim.Stop();               
            } else  {
                this.anim.Play(animName);                   
            }
        }
    }

	/// <summary>
	/// fill 0 and 1 both map to "ani0", and fill 3 maps to "ani2".
	/// </summary>
	private string GetAnimName() {
		if(fill<=0) {
			return "ani0"; 
		} else {
			return "ani"+(fill-1);
		}
	}

    /// <summary>
    /// Jumps the current clip to its end frame to show the final state at once.
    /// </summary>
    public void SkipAni() {
        if (anim != null) {
            string s = GetAnimName();
            anim[s].time = anim[s].length;
            anim.Sample();     
        }
    }

    /// <summary>
    /// Clean counts as done (fill 1) in an empty box and not done otherwise. The clip is then
    /// sampled at its end when filled and at its start when empty, and the target returns to its
    /// Awake position.
    /// </summary>
    public void Reset() {     
        
        if(type == AnimalTargetType.Clean) {
            if(box.IsFree()) {
                fill = 1;               
            } else {
                fill = 0;
            }
        } else {
            fill = 0;
        }
        
		if (anim != null) {
			string s = GetAnimName();
			anim.Play(s);
			anim[s].time = fill > 0 ? anim[s].length : 0;
			anim.Sample();
			anim.Stop();
		}
		transform.position = startPos;
    }

    /// <summary>
    /// Places the target at random within the collider's x/z extents around the collider's
    /// transform position, keeping y. A size.x of 10 gives x within ±5.
    /// </summary>
    public void MoveInBox() {
        if (outdoorRange == null)
            return;

        float width = outdoorRange.size.x / 2;
        float height = outdoorRange.size.z / 2;

        Vector3 pos = transform.position;
        pos.x = Random.Range(-width, width) + outdoorRange.transform.position.x;
        pos.z = Random.Range(-height, height) + outdoorRange.transform.position.z;

        transform.position = pos;

    }

    /// <summary>
    /// Checks fullness with the item counted as an inventory item, then restores its previous
    /// state. A full inventory still passes if the dirt bucket is already in it.
    /// </summary>
    private bool CanAddDirtBucket(Item _item) {

        ItemState currentState = _item.GetItemState();
        _item.SetItemState(ItemState.InventoryItem);
        bool inventoryFull = Inventory.IsFull();
        _item.SetItemState(currentState);

        if (!inventoryFull) {
            print("free space in inventory for new dirt bucket");
            return true;
        }

        Item dirtBucket = GetDirtBucket();
        if (dirtBucket.GetItemState() == ItemState.InventoryItem) {
            print("dirt bucket already in inventory");
            return true;
        }


        print("cannot add dirt bucket");
        return false;
    }

    /// <summary>
    /// Returns the first inventory item whose target type is Dirt, or null after logging.
    /// </summary>
    private Item GetDirtBucket() {
      
        Item[] items = Inventory.GetItems();

        for (int i = 0; i < items.Length; i++) {
            if (items[i].template.targetType == AnimalTargetType.Dirt) {
                return items[i];
            }
        }

        Debug.LogError("there is no dirt bucket, which should never happen");        
       
        return null;
    }

}
