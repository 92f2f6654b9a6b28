/*
 * Editor view whose settings live in a SerializableObjectUI on the same object; it builds a
 * RoomGenerator from that UI to produce a room or its JSON and refills the UI from JSON.
 */
using UnityEngine.UI;
using UnityEngine;

using Utility.JSON;

[RequireComponent(typeof(SerializableObjectUI))]
public class RoomGeneratorEditor : EditorView
{
	SerializableObjectUI root;

	/// <summary>
	/// Other methods use root, so they depend on Start having run first.
	/// </summary>
	private void Start()
	{
		root = GetComponent<SerializableObjectUI>();
	}

	public override Level GetLevelInstance()
	{
		return null;
	}

	public override Room GetRoomInstance()
	{
		return root.CreateInstance<RoomGenerator>().InstantiateRoom();
	}

	public override void Activate(Grid grid)
	{
	}

	public override void Deactivate()
	{
	}

	public override string Serialize()
	{
		JSONWriter writer = new JSONWriter(true);
		writer.Serialize(new JSONSerializableBase<RoomTechnique>(root.CreateInstance<RoomGenerator>()));
		return writer.Text;
	}

	public override void Deserialize(string json)
	{
		JSONReader reader = new JSONReader();
		var wrapper = reader.Deserialize<JSONSerializableBase<RoomTechnique>>(json);
		root.PopulateFromInstance(wrapper.Instance);
	}
}
