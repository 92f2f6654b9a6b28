/*
 * Base for a bomb's countdown component: the bomb calls Initialize, may Interrupt and Resume it,
 * and listens on the lazily created OnDetonate event.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class BombDetonationTechnique : MonoBehaviour
{
	private UnityEvent onDetonate;

	public UnityEvent OnDetonate
	{
		get 
		{
			if (onDetonate == null)
			{
				onDetonate = new UnityEvent();
			}

			return onDetonate;
		}
	}

	public abstract void Initialize(Bomb bomb);
	public abstract void Interrupt();
	public abstract void Resume();

	public virtual void Dispose()
	{
		gameObject.SetActive(false);
	}
}
