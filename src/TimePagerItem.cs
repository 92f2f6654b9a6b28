/*
 * A pager item that holds a whole number of seconds and shows it as mm:ss; for example, 90 shows
 * as 01:30.
 */
using System;

public class TimePagerItem : PagerItem
{
	private int time;
	private TimeSpan timeSpan;

	public TimePagerItem(int time) : base(time)
	{
		this.time = time;
		this.timeSpan = TimeSpan.FromSeconds((double)time);
	}

	public int GetTime()
	{
		return this.time;
	}

	public override string ToString()
	{
		return string.Format("{0:D2}:{1:D2}", this.timeSpan.Minutes, this.timeSpan.Seconds);
	}
}
