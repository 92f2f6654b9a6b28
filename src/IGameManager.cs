/*
 * Names a scene to load, starts and ends, handles game events, and supplies initial property
 * values and default passive items.
 */
using System.Collections.Generic;

public interface IGameManager {

	string SceneToLoad { get; }

	void Start();

	void End();

	bool HandleGameEvent(GameEventType type, GameEventMessage sender);

	bool TryGetPropertyInitialValue(PropertyType property_type, out int value);

    List<EquipableItem> GetDefaultPassiveItemTable();
}
