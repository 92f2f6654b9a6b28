/*
 * Chains areas by placing each new area so that it overlaps a corner of the previous one, then
 * choosing which corner of the new area the next one will attach to. Connect must be called once
 * per area, in order. The first call, made while the location is still NONE, puts the area at (1,
 * 1). The location and point fields carry the chain's state from one call to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AreaConnector {

	[SerializeField]
	private int minimumIntersection;
	[SerializeField]
	private int maximumIntersection;

	private Location connectionLocation;
	private Point connectionPoint;

	public AreaConnector() {
		this.connectionLocation = Location.NONE;
		this.connectionPoint = new Point();
	}

	public AreaConnector(int minimum_intersection, int maximum_intersection) 
		: this() {
		this.minimumIntersection = minimum_intersection;
		this.maximumIntersection = maximum_intersection;
	}

	//Util

	public void Connect(ref Area area) {
		// Random.Range on ints includes the minimum and excludes the maximum, so each overlap runs
		// from minimumIntersection to maximumIntersection - 1.
		int horizontal_intersection = UnityEngine.Random.Range(this.minimumIntersection, this.maximumIntersection);
		int vertical_intersection = UnityEngine.Random.Range(this.minimumIntersection, this.maximumIntersection);

		switch(this.connectionLocation) {
			case Location.TOP_LEFT:
				// Example: with point (10, 10), width 5 and overlap 2, X becomes 10 - 5 + 2 = 7.
				area.X = this.connectionPoint.x - area.Width + horizontal_intersection;
				area.Y = this.connectionPoint.y - area.Height + vertical_intersection;

				// These adjustments always leave X and Y odd. An even value moves one step toward
				// the previous area, so 8 becomes 9 here.
				area.X += area.X % 2 != 0 ? 0 : 1;
				area.Y += area.Y % 2 != 0 ? 0 : 1;
				break;
			case Location.TOP_RIGHT:
				area.X = this.connectionPoint.x - horizontal_intersection;
				area.Y = this.connectionPoint.y - area.Height + vertical_intersection;

				area.X -= area.X % 2 != 0 ? 0 : 1;
				area.Y += area.Y % 2 != 0 ? 0 : 1;
				break;
			case Location.BOTTOM_RIGHT:
				area.X = this.connectionPoint.x - horizontal_intersection;
				area.Y = this.connectionPoint.y - vertical_intersection;

				area.X -= area.X % 2 != 0 ? 0 : 1;
				area.Y -= area.Y % 2 != 0 ? 0 : 1;
				break;
			case Location.BOTTOM_LEFT:
				area.X = this.connectionPoint.x - area.Width + horizontal_intersection;
				area.Y = this.connectionPoint.y - vertical_intersection;

				area.X += area.X % 2 != 0 ? 0 : 1;
				area.Y -= area.Y % 2 != 0 ? 0 : 1;
				break;
			case Location.NONE:
				area.X = 1;
				area.Y = 1;
				break;
		}

		// The next location is drawn first because the new connection point is the corner of this
		// area named by that location.
		this.GenerateNextConnectionLocation();
		this.GenerateNextConnectionPoint(ref area);
	}

	private void GenerateNextConnectionPoint(ref Area area) {
		switch(this.connectionLocation) {
			case Location.TOP_LEFT:
				this.connectionPoint.x = area.X;
				this.connectionPoint.y = area.Y;
				break;
			case Location.TOP_RIGHT:
				this.connectionPoint.x = area.X + area.Width - 1;
				this.connectionPoint.y = area.Y;
				break;
			case Location.BOTTOM_RIGHT:
				this.connectionPoint.x = area.X + area.Width - 1;
				this.connectionPoint.y = area.Y + area.Height - 1;
				break;
			case Location.BOTTOM_LEFT:
				this.connectionPoint.x = area.X;
				this.connectionPoint.y = area.Y + area.Height - 1;
				break;
			default:
				this.connectionPoint.x = 0;
				this.connectionPoint.y = 0;
				break;
		}
	}
	
	private void GenerateNextConnectionLocation() {
		List<Location> possible_locations = new List<Location>();

		possible_locations.Add(Location.TOP_LEFT);
		possible_locations.Add(Location.TOP_RIGHT);
		possible_locations.Add(Location.BOTTOM_RIGHT);
		possible_locations.Add(Location.BOTTOM_LEFT);

		// Removes the corner diagonally opposite the current one, so the chain never turns
		// straight back toward the area it came from. From NONE, all four corners remain possible.
		switch(this.connectionLocation) {
			case Location.TOP_LEFT:
				possible_locations.Remove(Location.BOTTOM_RIGHT);
				break;
			case Location.TOP_RIGHT:
				possible_locations.Remove(Location.BOTTOM_LEFT);
				break;
			case Location.BOTTOM_RIGHT:
				possible_locations.Remove(Location.TOP_LEFT);
				break;
			case Location.BOTTOM_LEFT:
				possible_locations.Remove(Location.TOP_RIGHT);
				break;
		}

		this.connectionLocation = possible_locations[UnityEngine.Random.Range(0, possible_locations.Count)];
	}
}
