/*
 * Produces a fixed number of randomly sized areas with odd dimensions of at least 3, optionally
 * giving each one a shop. Call Initialize to reset the count, then call GenerateArea while HasNext
 * returns true.
 */
using System;
using UnityEngine;

[Serializable]
public class AreaGenerator {

	[SerializeField]
	private int amountToGenerate;
	[SerializeField]
	private int minimumWidth;
	[SerializeField]
	private int maximumWidth;
	[SerializeField]
	private int minimumHeight;
	[SerializeField]
	private int maximumHeight;
	[SerializeField]
	private bool containsShop;
	private int generatedAmount;

	public AreaGenerator() {
	}

	public AreaGenerator(int amount, int width, int height) {
		this.AmountToGenerate = amount;
		this.minimumWidth = this.maximumWidth = width;
		this.minimumHeight = this.maximumHeight = height;
	}

	public AreaGenerator(int amount, int minimum_width, int minimum_height, int maximum_width, int maximum_height) {
		this.AmountToGenerate = amount;
		this.minimumWidth = minimum_width;
		this.minimumHeight = minimum_height;
		this.maximumWidth = maximum_width;
		this.maximumHeight = maximum_height;
	}

	//Properties

	public int AmountToGenerate {
		get {
			return this.amountToGenerate;
		}

		private set {
			this.amountToGenerate = value;
		}
	}

	public bool ContainsShop {
		get {
			return this.containsShop;
		}

		set {
			this.containsShop = value;
		}
	}

	//Util

	public void Initialize() {
		this.generatedAmount = 0;
	}	

	public bool HasNext() {
		return this.generatedAmount < this.AmountToGenerate;
	}

	/// <summary>
	/// Example: a draw of 4 gives 4 * 2 - 1 = 7 tiles. The upper bound is never drawn unless
	/// minimum and maximum are equal, as they are with the fixed-size constructor.
	/// </summary>
	public Area GenerateArea() {
		Area result;
		//multiply with 2 and subtract 1 to get square room tiles (because of wall and floor)
		int width = Mathf.Max((UnityEngine.Random.Range(this.minimumWidth, this.maximumWidth) * 2) - 1, 3);
		int height = Mathf.Max((UnityEngine.Random.Range(this.minimumHeight, this.maximumHeight) * 2) - 1, 3);

		result = new Area(width, height);

		if(this.ContainsShop) {
			// Smaller areas get no shop and only a log message. The shop sits at (5, 5) relative
			// to the area and is 7 by 5.
			if(width < 7 || height < 5) {
				Debug.Log("Area to small to be able to contain shop!");
			} else {
				result.Shop = new Area(5, 5, 7, 5);
			}
		}

		++this.generatedAmount;
		return result;
	}
}
