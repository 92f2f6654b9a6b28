/// <summary>
/// Builds the minimap for the current room and shows its parent before page setup.
/// </summary>
public class MapPage : DialogPage {

	public Minimap map;

	protected override void OnEnable() {
		map.GenerateLevelMap( LevelManager.Instance.CurrentRoom );
		map.transform.parent.gameObject.SetActive(true);
		base.OnEnable();
	}
}
