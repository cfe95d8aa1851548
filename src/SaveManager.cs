/*
 * Keeps the player's save in one binary file under the persistent data path. Awake loads it at
 * startup, and Save rewrites the whole Info.save object on each call. Load can also take save data
 * from a second folder, adopting it once if it has more experience, and then fills in any
 * collections the save lacks.
 */
using System.IO;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class SaveManager : MonoBehaviour {
	public static SaveManager obj;

	void Awake () {
		// Set before Load runs, so the binary formatter uses the reflection-based serializer for
		// every load and save.
		System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

		obj = this;
		DontDestroyOnLoad (gameObject);
		
		Load ();
	}

	public static void Save () {
		BinaryFormatter bf = new BinaryFormatter();	
		// FileMode.Create truncates any existing file, so each save replaces the file's contents.
		FileStream file = File.Open (Application.persistentDataPath + "/FileName.dat", FileMode.Create);
		
		bf.Serialize (file, Info.save);
		file.Close ();
	}

	public static void Load () {
		if(File.Exists (Application.persistentDataPath + "/FileName.dat")){
			BinaryFormatter bf = new BinaryFormatter();	
			using FileStream file = File.Open (Application.persistentDataPath + "/FileName.dat", FileMode.Open);
			
			Info.save = (CALMENO.SaveData) bf.Deserialize (file);
			file.Close ();
		}

		string strOld = "BeatFantasyFree";
		// The second folder comes from swapping the name in the data path. If the path does not
		// contain that name, the same file is read again and its equal experience skips the
		// migration.
		if (File.Exists (Application.persistentDataPath.Replace(strOld, "BeatFantasy") + "/FileName.dat")) {
			BinaryFormatter bf = new BinaryFormatter ();	
			using FileStream file = File.Open (Application.persistentDataPath.Replace(strOld, "BeatFantasy") + "/FileName.dat", FileMode.Open);
			
			CALMENO.SaveData oldSaveData = (CALMENO.SaveData)bf.Deserialize (file);
			file.Close ();

			if (Info.save.nExp < oldSaveData.nExp){
				// bPreLoad limits the migration to one run, because the flag is saved along with
				// the adopted data.
				if(Info.save.bPreLoad == false){
					Info.save = oldSaveData;

					int nGemItem = 0;
					foreach(KeyValuePair<ObscuredShort, CALMENO.PlayerItemData> pairItem in Info.save.dictItem){
						if(pairItem.Value.bOwn == false)
							continue;

						nGemItem += pairItem.Value.nLevel+1;
					}

					// Example: owned items at levels 0 and 6 give 1 + 7 = 8, and integer division
					// gives 8 / 7 = 1, which adds 199 cash.
					Info.save.nCash += (nGemItem / 7) * 199;

					foreach(KeyValuePair<ObscuredShort, CALMENO.PlayerPetData> pairPet in Info.save.dictPet){
						if(pairPet.Value.bOwn == false)
							continue;

						if(pairPet.Value.nLevel != 1){
							//recalc level
							if(pairPet.Value.nCount != 1){
								// Example: level 3 with count 4 becomes 7, capped at 10;
								// afterwards the count is reset to 0 for every owned pet.
								pairPet.Value.nLevel = Mathf.Min(pairPet.Value.nLevel+pairPet.Value.nCount,10);
							}
						}
						pairPet.Value.nCount =0;
					}

					Info.save.bPreLoad = true;

					Info.save.nMaxScore = 0;
					Save ();
				}
			}
			
		}

		// A save without these fields deserializes them as null, so empty defaults are filled in
		// after loading.
		if (Info.save.listBeatNPC == null) {
			Info.save.listBeatNPC = new List<ObscuredShort>();
		}

		if (Info.save.dictTrait == null) {
			Info.save.dictTrait = new Dictionary<CALMENO.Trait, ObscuredInt>();
		}

		if (Info.save.dictEquip == null) {
			Info.save.dictEquip = new Dictionary<ObscuredLong, CALMENO.PlayerEquipData>();
		}

		if (Info.save.nEquipItem == null) {
			Info.save.nEquipItem = new ObscuredLong[] {-1, -1, -1, -1};
		}
	}
}
