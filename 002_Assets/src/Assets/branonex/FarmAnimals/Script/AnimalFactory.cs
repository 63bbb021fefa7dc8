/*
 * Creates, tracks and removes animal instances and decides which animal types the player may use.
 * Prefabs load from Resources under "animalPrefabs/" by index into animalPrefabNames, and each new
 * animal is bound to a free box of its type. Random creation picks from the per-type index ranges
 * in typeInfos and skips prefabs already in the scene and unpurchased bonus animals. Type access
 * depends on the free flag, a full-version flag or a store purchase of the type's iapID.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Indices {
    public int first;
    public int last;
}
[System.Serializable]
public class AnimalTypeInfo {
    public string name;
    public AnimalType type;
    public string iapID;
    public bool free;
    public Indices[] prefabIndices;
}

public class AnimalFactory : MonoBehaviour {

    public List<AnimalTypeInfo> typeInfos;

    public string[] animalPrefabNames;
    public AnimalBox[] boxes;
    public List<Animal> animals = new List<Animal>();
    /// <summary>
    /// Next id to hand out. Each successful CreateAnimal uses the current value and then increments
    /// it.
    /// </summary>
    public int maxAnimalId = 0;

    public int maxNewAnimalsPerDay = 10;

    public int numLoads = 0;
  



    // -------------------------

    public void ClearBoxes() {
        // Clears every box and forgets all tracked animals, but leaves maxAnimalId unchanged, so
        // new animals keep getting higher ids.
        for (int i = 0; i < boxes.Length; i++) {
            boxes[i].Clear();
        }
        animals.Clear();
    }



    public Animal CreateAnimal(int _prefabId) {      
		return CreateAnimal(_prefabId, null);
    }

    /// <summary>
    /// With a null box, the first free box of the variation's type is taken. The id comes from
    /// maxAnimalId, and isNewGuest defaults to true. Returns null for an out-of-range id, a missing
    /// variation or base prefab, or no free box. Box and animal are linked in both directions
    /// before the animal is added to the list.
    /// </summary>
    public Animal CreateAnimal(int _prefabId, AnimalBox _box) {

        if(_prefabId < 0 || _prefabId >= animalPrefabNames.Length) {
            Debug.LogError("cannot create animal, prefab id is out of range (looks like the prefab was not found or is not allowed by payment)");
            return null;
        }

        AnimalVariation variation = GetPrefab(_prefabId);
        AnimalType type = variation != null ? variation.properties.animalType : AnimalType.None;

        if (_box == null) {
            _box = GetNextFreeBox(type);
        }
        if (_box == null) {
            Debug.LogWarning("no free box for this animal left.. skipping! (" + type + ")");
            return null;
        }
        if(!IsTypeAllowed(type)) {
            Debug.LogWarning("this animal type is not allowed: "+type);
        
        }
        
        if (variation == null) {
            Debug.LogWarning("CreateAnimal: (variation == null) " + type);
            return null;
        }
        if (variation.basePrefab == null ) {
            Debug.LogWarning("CreateAnimal: (variation.basePrefab == null) " + type);
            return null;
        }

        Animal prefab = (Animal)Instantiate(variation.basePrefab);

        // The instance is named "<prefabId>_<variation name>", for example "12_Cow".
        prefab.name = "" + variation.prefabId + "_" + variation.name;
        variation.CopyToAnimal(prefab);

        prefab.props.id = maxAnimalId;
        prefab.props.isNewGuest = true;
        maxAnimalId++;

        prefab.SetBox(_box);
        _box.SetAnimal(prefab);
        animals.Add(prefab);
        Debug.Log("add animal: "+prefab);
        return prefab;
	}

    public AnimalVariation GetPrefab(int _index) {
        if (_index < 0 || _index >= animalPrefabNames.Length) {
            Debug.LogError("cannot create animal, prefab id is out of range (looks like the prefab was not found or is not allowed by payment)");
            return null;
        }

        string name =  "animalPrefabs/" + animalPrefabNames[_index];
        // On success the loaded asset's prefabId is stamped with the index used, so callers can
        // read it back from the variation.
        AnimalVariation variation = (AnimalVariation)Resources.Load(name, typeof(AnimalVariation));
        if (variation == null) {
            Debug.LogError("animal variation prefab is null for prefabId:" + _index);
        } else {
            variation.prefabId = _index;
        }

        return variation;
    }

    /// <summary>
    /// Looks up the type whose iapID matches exactly, then delegates to the type overload. An
    /// unknown id returns null.
    /// </summary>
    public Animal CreateRandomAnimalByType(string _iapID, bool _includeInDayReport, AnimalBox _box) {
        for (int i=0;i<typeInfos.Count;i++) {
            if(typeInfos[i].iapID.CompareTo(_iapID) == 0) {
                
                 return CreateRandomAnimalByType(typeInfos[i].type, _includeInDayReport, _box);
            }
        }

        Debug.LogWarning("CreateRandomAnimalByType: animal not found "+_iapID );
        return null;
    }

    public Animal CreateRandomAnimalByType(AnimalType _type, bool _includeInDayReport) {
		return CreateRandomAnimalByType(_type, _includeInDayReport, null);
    }

    public Animal CreateRandomAnimalByType(AnimalType _type, bool _includeInDayReport, AnimalBox _box) {
     
        int prefabId = GetRandomAnimalPrefabId(_type);
        Debug.Log("prefabId: " + prefabId + "  type: " + _type);
        if (prefabId == -1) return null;
		Animal animal = CreateAnimal(prefabId, _box);
        if (animal != null) {
            
            // Overrides the default true set in CreateAnimal, so callers decide whether the animal
            // counts as a new arrival.
            animal.props.isNewGuest = _includeInDayReport;
        }
        return animal;
    }

    /// <summary>
    /// Scans boxes in array order and returns the first free one of the given type, or null.
    /// </summary>
    private AnimalBox GetNextFreeBox(AnimalType _type) {
        for (int i = 0; i < boxes.Length; i++) {
            if (boxes[i].type == _type && boxes[i].IsFree()) {
                return boxes[i];
            }
        }
        return null;
    }

    public void SetBoxCollidersEnabled(bool _enabled) {
        for (int i = 0; i < boxes.Length; i++) {
            if (boxes[i] != null) {
                boxes[i].SetCollidersEnabled(_enabled);
            }
        }
    }

    /// <summary>
    /// Collects all indices from the inclusive ranges of matching typeInfos. It then repeatedly
    /// picks one at random and removes it from the pool if that prefab is already in the scene or
    /// is an unpurchased bonus animal. Returns the first acceptable index, or -1 when the type is
    /// not allowed or the pool runs empty.
    /// </summary>
    private int GetRandomAnimalPrefabId(AnimalType _type) {
        
        if(!IsTypeAllowed(_type)) {
            Debug.Log("GetRandomAnimalPrefabId: type is not allowed: " + _type);
            return -1;
        }
               
        List<int> prefabIndices = new List<int>();

        for (int j = 0; j < typeInfos.Count; j++) {
            if(typeInfos[j].type != _type)
                continue;
            for(int i = 0; i < typeInfos[j].prefabIndices.Length; i++) {
                for (int k=typeInfos[j].prefabIndices[i].first;k<=typeInfos[j].prefabIndices[i].last;k++) { 
                    prefabIndices.Add(k);
                }
            }
        }
        if (prefabIndices == null) {
            Debug.Log("GetRandomAnimalPrefabId: no prefabs found: " + _type);
            return -1;
        }

		while (prefabIndices.Count > 0)  {
			int id = Random.Range(0, prefabIndices.Count);

			string name = "animalPrefabs/" + animalPrefabNames[prefabIndices[id]];
			AnimalVariation variation = (AnimalVariation) Resources.Load(name, typeof(AnimalVariation));

			if (DoesAnimalExistInScene(prefabIndices[id])) {
				Debug.Log("animal already exists, cannot use prefab with id: " + prefabIndices[id]);
				prefabIndices.RemoveAt(id);
			} 
			else if (variation.isPurchasableBonusAnimal && !HasPurchasedVariation(variation.prefabId)) {
				Debug.Log("variation is not purchased: " + variation.prefabId);
				prefabIndices.RemoveAt(id);
			} 
			else {
				return prefabIndices[id];
			}

		}
		Debug.Log("GetRandomAnimalPrefabId: no animal prefab found for type: " + _type);
		return -1;
	}
		
    private bool DoesAnimalExistInScene(int _prefabId) {
        for (int i = 0; i < animals.Count; i++) {
            if (_prefabId == animals[i].props.prefabId)
                return true;
        }
        return false;
    }

    private bool HasPurchasedVariation(int _prefabId) {
        SaveData data = Game.GetSaveData();
        for (int i = 0; i < data.purchasedAnimalIds.Length; i++) {
            if (data.purchasedAnimalIds[i] == _prefabId)
                return true;
        }
        return false;
    }

    public void RemoveAnimal(int animalId) {

        Debug.Log("removing animal: "+animalId);

		// The return right after Remove is required, because continuing a foreach over a modified
		// List throws. An unknown id does nothing.
		foreach (Animal animal in animals) {
			if (animalId == animal.props.id) {
                animals.Remove(animal);
                animal.GetBox().Clear();
                return;
				
			}
		}
    }

	// PAYMENTCODE
	public bool IsTypeAllowed(AnimalType _type) {

        // Full version from either source unlocks every type. Otherwise the first typeInfo of that
        // type decides: free, or purchased by its iapID. Types with no entry are not allowed.
        if(Store.IngameStore.fullVersion || SpecialIapHandler.fullVersionActive) {
            return true;
        }
        for (int i=0;i<typeInfos.Count;i++) {
            if(_type == typeInfos[i].type) {
                if(typeInfos[i].free)
                    return true;
                                
                return Store.IngameStore.IsPurchased(typeInfos[i].iapID);
            }
        }
        return false;
    }

    /// <summary>
    /// With no full version, non-free types report false. Otherwise the result is the store
    /// purchase state of the type's iapID. Unknown types give false.
    /// </summary>
    public bool HasPurchasedPremiumType(AnimalType _type) {
        for (int i = 0; i < typeInfos.Count; i++) {
            if (typeInfos[i].type == _type) {
                if(!typeInfos[i].free && !Store.IngameStore.fullVersion) {
                    return false;
                }
                
                return Store.IngameStore.IsPurchased(typeInfos[i].iapID);
            }
        }
        return false;
    }

    /// <summary>
    /// True only for a known, non-free type while the store's full version is off.
    /// </summary>
    public bool IsPremiumType(AnimalType _type) {
        for (int i = 0; i < typeInfos.Count; i++) {
            if (typeInfos[i].type == _type) {
                if (!typeInfos[i].free && !Store.IngameStore.fullVersion ) {                   
                    return true;
                }
                return false;
            }
        }        
        return false;
    }

    /// <summary>
    /// Builds the list in typeInfos order. A type listed twice can appear twice.
    /// </summary>
    public List<AnimalType> GetAllowedAnimalTypes() 
    {      
        System.Collections.Generic.List<AnimalType> types = new System.Collections.Generic.List<AnimalType>();
        for (int i=0;i<typeInfos.Count;i++)
        {
            if(typeInfos[i].free || Store.IngameStore.fullVersion || Store.IngameStore.IsPurchased(typeInfos[i].iapID))
                types.Add(typeInfos[i].type);

        }
        return types;
    }

    /// <summary>
    /// Returns the first matching iapID, or an empty string for an unknown type.
    /// </summary>
    public string GetAnimalIAP(AnimalType _type) {
        for (int i=0;i<typeInfos.Count;i++) {
            if(typeInfos[i].type == _type) {
                return typeInfos[i].iapID;
            }
        }
        return string.Empty;
    }

    public void HideAnimalNames(bool _hide) {
        for (int i=0;i<boxes.Length;i++) {
            boxes[i].HideAnimalName(_hide);         

        }

    }
}
