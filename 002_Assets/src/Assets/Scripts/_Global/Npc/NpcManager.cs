/*
 * Holds the scene's NPC list in a static instance and drives the NPC portrait button. Awake must
 * run before any static call, because every static call reads the instance. Random NPCs are drawn
 * only from those wanting at least one animal type the factory allows. Showing the button first
 * loads the day cycle's current NPC portrait into all four button textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcManager : MonoBehaviour {

	private static NpcManager instance;

	public Npc[] npcs;
	public UIButton npcButton;

	public void Awake () {
		
		instance = this;
		
		// Find runs even when the button is already assigned, but its result is used only as a
		// fallback.
		GameObject portrait = GameObject.Find("NpcPortrait");
		if (npcButton == null) {
			npcButton = portrait.GetComponent<UIButton>();
		}

		SetNpcButtonVisible(false);
	}
	
	public static int CreateRandomNpc () {
		
        List<Npc> allowedNpcs = GetAllowedNpcs();
		int npcIndex = Random.Range(0, allowedNpcs.Count);

		if (allowedNpcs == null || allowedNpcs.Count == 0 || npcIndex >= allowedNpcs.Count) {
			return 3; //3 is the default hedgehog
		}

        return allowedNpcs[npcIndex].id;
    }

    private static List<Npc> GetAllowedNpcs () {

        List<AnimalType> allowedTypes = Game.GetAnimalFactory().GetAllowedAnimalTypes();
        List<Npc> allowed = new List<Npc>();

        foreach (Npc npc in instance.npcs) {

            for (int i = 0; i < npc.wantedAnimals.Length; i++) {
                for (int j = 0; j < allowedTypes.Count; j++) {

                    // The Contains check lists an NPC once even when several of its wanted types
                    // are allowed; break leaves only the inner loop.
                    if (!allowed.Contains(npc) && npc.wantedAnimals[i] == allowedTypes[j]) {

                        allowed.Add(npc);
                        break;
                    }
                }
            }
        }
        
        return allowed;
	}

    public static Npc GetNpc (int _npcId) {

		for (int i = 0; i < instance.npcs.Length; i++) {
			if (instance.npcs[i].id == _npcId) {
				return instance.npcs[i];
			}
		}

		Debug.LogError("npc not found for id: " + _npcId);
		return null;
	}

	/*
	 * Setting Logo active/inactive
	 */
	public static void SetNpcButtonVisible (bool _visible) {

		if (_visible) {
			SetNpc(Game.GetDayCycle().npcId);
		}

		if (instance.npcButton != null) {
			// Visibility goes through StayInactive, so the button object must carry that
			// component.
			instance.npcButton.GetComponent<StayInactive>().SetReallyActive(_visible);
		}
	}

	private static void SetNpc (int _npcId) {
		
		Npc npc = GetNpc(_npcId);

		Texture2D tex = npc.portrait;
		if (instance.npcButton != null) {
			instance.npcButton.SetTextures(tex, tex, tex, tex);
		}
	}

	public static void StartMatching () {
		MinigameManager.StartGame(MinigameType.NpcMatching, null, null, null);
	}
}
