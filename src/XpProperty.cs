/*
 * Tracks XP against a table of level thresholds. When a threshold is reached, it raises the XP
 * level, counts a pending upgrade and reports a LEVEL event carrying the player level and the XP
 * level.
 */
using UnityEngine;

public class XpProperty : Property
{
	private int thresholdIndex;
	private int[] xpThresholdTable= {0, 9, 33, 74, 131, 205, 294, 400, 523, 662, 817, 988, 1176, 1380, 1600, 1837, 2090, 2360, 2645,
								  2947, 3266, 3600, 3952, 4319, 4703, 5103, 5519, 5952, 6400, 6866, 7347};

	public XpProperty(IPropertyEventDispatcher event_dispatcher) : base(PropertyType.XP, event_dispatcher, 0) {}

	public int XpLevel { get; private set; }

	public int LevelsToUpgrade { get; set; }

	public int PlayerLevel { get; private set; }

	public int LevelLowerThreshold
	{
		get { return this.xpThresholdTable[thresholdIndex-1]; }
	}

	public int LevelUpperThreshold
	{
		get { return this.xpThresholdTable[thresholdIndex]; }
	}

	public override void Reset()
	{
		base.Reset();
		this.thresholdIndex= 1;
		this.XpLevel= 1;
		this.PlayerLevel= 1;
		this.LevelsToUpgrade= 0;
	}

	public override bool SetValue(PropertyType property_type, int value)
	{
		// A LEVEL request only increments the player level; the value is ignored.
		if (property_type==PropertyType.LEVEL)
		{
			this.PlayerLevel++;
			return true;
		}
		else
		{
			if (base.SetValue(property_type, value))
			{
				// The index advances at most one step per call, so XP going from 0 to 40 passes
				// two thresholds but gains one level. The index stops at the table's last entry.
				if (this.xpThresholdTable[this.thresholdIndex]<=value && this.thresholdIndex < this.xpThresholdTable.Length-1)
				{
					this.thresholdIndex++;
					this.XpLevel++;
					this.LevelsToUpgrade++;

					this.eventDispatcher.OnPropertyChanged(PropertyType.LEVEL, this.PlayerLevel, this.XpLevel);
				}
				return true;
			}
		}
		
		return false;
	}
}
