/*
 * Holds a serialized, inspector-hidden list of twelve character entries, each defaulting to an
 * empty file name, grade 1 and level 1. CharacterManager looks it up on demand through its setting
 * property.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Character_Setting_Data_Info
{
		public string fileName = string.Empty;
		public int grade = 1;
		public double level = 1;
}

public class Character_Setting_Manager : MonoBehaviour {

		/// <summary>
		/// Unity serializes the twelve defaults unless saved data replaces them.
		/// </summary>
		[SerializeField][HideInInspector]
		public List<Character_Setting_Data_Info> CharacterList = new List<Character_Setting_Data_Info> () {new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info (), new Character_Setting_Data_Info ()};

		void Start ()
		{

		}

}
