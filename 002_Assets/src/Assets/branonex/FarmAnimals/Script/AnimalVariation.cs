/*
 * Asset describing one concrete animal: portrait, model texture, traits, Properties and the base
 * Animal prefab to instantiate. CopyToAnimal applies it to a new instance. CopyFromAnimal captures
 * an existing animal's data into it.
 */
using UnityEngine;

public class AnimalVariation : MonoBehaviour {

    public bool isPurchasableBonusAnimal;

    [HideInInspector]
    public int prefabId;

    public Texture2D portraitTexture;

    public Texture modelTexture;



    public bool gender;
    public int age;


    public string nameLocaId;
    public AnimalIllness illness;


    public Properties properties;


    public Animal basePrefab;

    /// <summary>
    /// A new Properties receives animalType explicitly and then the remaining values through Apply.
    /// </summary>
    public void CopyFromAnimal(Animal _animal) {
        portraitTexture = _animal.portrait;
        modelTexture = GetTextureFromPrefab(_animal.gameObject);
        prefabId = _animal.props.prefabId;
        gender = _animal.props.gender;
        age = _animal.props.age;
        nameLocaId = _animal.props.nameLocaId;
        illness = _animal.props.illness;

        properties = new Properties();
        properties.animalType = _animal.props.properties.animalType;
        properties.Apply(_animal.props.properties);
    }

    public void CopyToAnimal(Animal _animal) {
        _animal.portrait = portraitTexture;

        // Setting the texture through .material gives each renderer its own material instance, so
        // other animals sharing the base material are not changed.
        SkinnedMeshRenderer[] meshes = _animal.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < meshes.Length; i++) {
            meshes[i].material.mainTexture = modelTexture;
        }           

        _animal.props.prefabId = prefabId;
        _animal.props.gender = gender;
        _animal.props.age = age;
        _animal.props.nameLocaId = nameLocaId;
        _animal.props.illness = illness;
        _animal.props.properties.animalType = properties.animalType;
        _animal.props.properties.Apply(properties);
    }

    /// <summary>
    /// Instantiates a temporary copy to read the first skinned renderer's shared texture, then
    /// destroys it immediately. Returns null without a skinned renderer.
    /// </summary>
    Texture GetTextureFromPrefab(GameObject _obj) {
        GameObject o = (GameObject)Instantiate(_obj);
        SkinnedMeshRenderer smr = o.GetComponentInChildren<SkinnedMeshRenderer>();
        Texture tex = null;
        if (smr != null)
            tex = smr.sharedMaterial.mainTexture;
        DestroyImmediate(o);
        return tex;
    }
}
