using UnityEngine;

/// <summary>
/// Adventure Mode utility class for data regarding item unlock state
/// </summary>
public class ItemInformation : MonoBehaviour {

	#pragma warning disable 0649
	[SerializeField] private StringSerializedItemType[] defaultUnlockedItemTable;
	#pragma warning restore 0649

	/// <summary>
	/// Gets the unlocked item table.
	/// </summary>
	/// <value>The unlocked item table</value>
	public ItemType[] UnlockedItemTable{
		get;
		private set;
	}

	/// <summary>
	/// Copies the serialized entries into plain ItemType values in Awake, so the table is ready
	/// before any Start runs.
	/// </summary>
	void Awake(){
		UnlockedItemTable = new ItemType[defaultUnlockedItemTable.Length];
		for (int i = 0; i < UnlockedItemTable.Length; i++){
			//Convert the defaultUnlockedItemTable
			UnlockedItemTable[i] = defaultUnlockedItemTable[i];
		}
	}
}
