/*
 * Describes a rectangular tile region and stamps it into a flat, row-major tile array as floor
 * ringed by walls, with an optional shop region placed relative to it. Each setter for X, Y, Width
 * and Height recomputes the matching inclusive max coordinate, so Min and Max stay in step with
 * position and size. PopulateRoom writes walls, then floor, then the shop, and SetTileType decides
 * which existing tiles each write may replace.
 */
using System;

using UnityEngine;

public class Area {

	private Point min;
	private Point max;
	private int width;
	private int height;

	public Area(int width, int height) 
		: this(0, 0, width, height) {
	}

	public Area(int x, int y, int width, int height) {
		this.min = new Point(x, y);
		// Max is inclusive, so a 3-wide area at x 1 ends at column 3.
		this.max = new Point(x + width-1, y + height-1);
		this.width = width;
		this.height = height;
		this.Shop = null;
	}

	//Properties

	public int X {
		get {
			return this.min.x;
		}

		set {
			this.min.x = value;
			this.max.x = value + this.width-1;
		}
	}

	public int Y {
		get {
			return this.min.y;
		}

		set {
			this.min.y = value;
			this.max.y = value + this.height-1;
		}
	}

	public int Width {
		get {
			return this.width;
		}

		set {
			this.width = value;
			this.max.x = this.min.x + this.width-1;
		}
	}

	public int Height {
		get {
			return this.height;
		}

		set {
			this.height = value;
			this.max.y = this.min.y + this.height-1;
		}
	}

	public Point Min {
		get {
			return this.min;
		}
	}

	public Point Max {
		get {
			return this.max;
		}
	}

	public Area Shop {
		get;
		set;
	}

	//Util

	public void ApplyOffset(Point offset) {
		this.min.x += offset.x;
		this.min.y += offset.y;
		this.max.x += offset.x;
		this.max.y += offset.y;
	}

	public void PopulateRoom(TileType[] room_tile_table, int room_width) {
		int start_x = this.X;
		int start_y = this.Y;
		int end_x = start_x + this.Width;
		int end_y = start_y + this.Height;

		// Tile (x, y) sits at y * room_width + x. These bases are the rows just above and just
		// below the area, so Y must be at least 1 to stay inside the array.
		int array_index = (start_y - 1) * room_width;
		int array_index_2 = end_y * room_width;

		//SET WALLS FOR TOP, AND BOTTOM
		for(int x = start_x - 1; x <= end_x; ++x) {
			// Walls only fill empty (NONE or EMPTY) tiles, so they never cover another room's floor.
			this.SetTileType(room_tile_table, array_index + x, TileType.WALL);
			this.SetTileType(room_tile_table, array_index_2 + x, TileType.WALL);
		}

		// For an area at (1, 1) sized 3 by 3, each of rows 1 to 3 gets side walls at columns 0 and
		// 4 and floor at columns 1 to 3.
		for(int y = start_y; y < end_y; ++y) {
			array_index = y * room_width;
			//SET WALLS FOR LEFT, AND RIGHT
			this.SetTileType(room_tile_table, array_index + start_x - 1, TileType.WALL);
			this.SetTileType(room_tile_table, array_index + end_x, TileType.WALL);

			//SET FLOOR
			for(int x = start_x; x < end_x; ++x) {
				this.SetTileType(room_tile_table, array_index + x, TileType.FLOOR);
			}
		}

		if(this.Shop != null) {
			this.PopulateShopArea(this.Shop, room_tile_table, new Point(start_x, start_y), room_width);
		}
	}

	private void SetTileType(TileType[] tile_table, int index, TileType type) {
		TileType current_type = tile_table[index];

		// Floor may replace empty, unset or wall tiles. Requested types other than floor and wall
		// are ignored.
		switch(type) {
			case TileType.FLOOR:
				if(current_type == TileType.EMPTY || current_type == TileType.NONE || current_type == TileType.WALL) {
					tile_table[index] = TileType.FLOOR;
				}
				break;
			case TileType.WALL:
				if(current_type == TileType.EMPTY || current_type == TileType.NONE)
					tile_table[index] = TileType.WALL;
				break;
		}
	}

	private void PopulateShopArea(Area shop, TileType[] room_tile_table, Point offset, int room_width) {
		int start_x = shop.X + offset.x;
		int start_y = shop.Y + offset.y;
		int end_x = start_x + shop.Width;
		int end_y = start_y + shop.Height;

		int array_index;

		bool itWasEntered = false;

		for(int y = start_y; y < end_y; ++y) {
			array_index = y * room_width;

			for(int x = start_x; x < end_x; ++x) {
				if(!itWasEntered) {
					// Puts one SHOP_ENTRY in the shop's first row. Each column after the first has
					// a 33 percent chance, and the last column takes it if none did. These writes
					// bypass SetTileType and overwrite any tile.
					if(x == end_x -1 || (x > start_x && UnityEngine.Random.Range(0, 100) < 33)) {
						itWasEntered = true;
						room_tile_table[array_index + x] = TileType.SHOP_ENTRY;
						continue;
					}
				}
				room_tile_table[array_index + x] = TileType.SHOP;
			}
		}
	}

	public override string ToString() {
		return "[ x:" + this.X + ", y:" + this.Y + ", width:" + this.Width + ", height:" + this.Height + " ]";
	}
}
