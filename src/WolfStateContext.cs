/// <summary>
/// Context class for the wolf enemy.
/// </summary>
public class WolfStateContext : StateContext<Wolf> {
	
	/// <summary>
	/// Concrete context type for Wolf states; all behaviour comes from StateContext&lt;Wolf&gt;.
	/// </summary>
	public WolfStateContext()
	{
		
	}

	//context does not need any additional logic
}
