/*
 * Holds a level's grid as parallel width-by-height arrays indexed [x, y], one per cell property,
 * and builds the opening chip layout. The bounds-checked getters return a neutral value (false, -1
 * or 0) outside the grid, so neighbour probes need no edge tests. FirstChipGeneration marks
 * unusable cells, fills the rest through NewRandomChip and shifts the ids to zero-based. In chips,
 * -1 marks a cell that holds no chip.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Field
	{
		public int width;
		public int height;
		public bool[,] slots;
		/// <summary>
		/// During FirstChipGeneration, 0 means not yet generated and ids are one-based; after its
		/// last pass, ids are zero-based and -1 marks cells without a chip.
		/// </summary>
		public int[,] chips;
		public int[,] blocks;
		public bool[,] wallsH;
		public bool[,] wallsV;

		public int[,] jellies;

		public int[,] gnomes;
		public int[,] lockchip;
		public int[,] collectors;
		public int[,] transporters;
		public int[,] portals;
		public int[,] honey;


		public bool[,] water;


		public bool[,] lizard;
		public bool[,] transporter;

		public FieldTarget target;

		public Field(int w, int h)
		{
			width = w;
			height = h;
			slots = new bool[w, h];
			chips = new int[w, h];
			blocks = new int[w, h];
			jellies = new int[w, h];
			wallsV = new bool[w, h]; // |
			wallsH = new bool[w, h]; // -
			gnomes = new int[w, h];
			lockchip = new int[w, h];
			collectors = new int[w, h];
			transporters = new int[w, h];
			honey = new int[w, h];
			portals = new int[w, h];
			water = new bool[w, h];
			lizard = new bool[w, h];
		}

		/// <summary>
		/// Resets one cell's contents; slots is left untouched, so the cell stays part of the
		/// board.
		/// </summary>
		public void ClearField(int w, int h)
		{
			chips[w, h] = 0;
			blocks[w, h] = 0;
			jellies[w, h] = 0;
			wallsV[w, h] = false; // |
			wallsH[w, h] = false; // -
			gnomes[w, h] = 0;
			lockchip[w, h] = 0;
			collectors[w, h] = 0;
			transporters[w, h] = 0;
			honey[w, h] = 0;
			portals[w, h] = 0;
			water[w, h] = false;
			lizard[w, h] = false;
		}



		public bool GetSlot(int x, int y)
		{
			if ((x < 0) || (x >= width) || (y < 0) || (y >= height))
				return false;
			else
				return slots[x, y];
		}

		/// <summary>
		/// Returns -1 off the grid, which never equals a freshly rolled positive id, so
		/// NewRandomChip treats edges as non-matching.
		/// </summary>
		public int GetChip(int x, int y)
		{
			if ((x < 0) || (x >= width) || (y < 0) || (y >= height))
				return -1;
			else
				return chips[x, y];
		}

		public bool GetWater(int x, int y)
		{
			if ((x < 0) || (x >= width) || (y < 0) || (y >= height))
				return false;
			else
				return water[x, y];
		}

		public bool GetHoney(int x, int y)
		{
			if ((x < 0) || (x >= width) || (y < 0) || (y >= height))
				return false;
			else
				return honey[x, y] != 0;
		}

		public int GetTransporters(int x, int y)
		{
			if ((x < 0) || (x >= width) || (y < 0) || (y >= height))
				return 0;
			else
				return transporters[x, y];
		}

		public void NewRandomChip(int x, int y, bool unmatching)
		{
			// Cells marked -1 (no slot, or under a block) are never given a chip.
			if (chips[x, y] == -1)
				return;

			chips[x, y] = ChipSet.GetRandomChipId() + 1;
			int i = 0;

			// Rerolls while any of the four neighbours holds the same id. The counter stops the
			// loop after 32 rerolls and keeps the last roll, even if it still matches.
			if (unmatching)
				while ((GetChip(x, y) == GetChip(x, y + 1)) || (GetChip(x, y) == GetChip(x + 1, y))
						|| (GetChip(x, y) == GetChip(x, y - 1)) || (GetChip(x, y) == GetChip(x - 1, y)))
				{
					chips[x, y] = ChipSet.GetRandomChipId() + 1;
					if (i++ > 30)
					{
						if (ResourceManager.GetGeneralSettings().DebugMode)
						{
							Debug.Log("<color=red>[Field.NewRandomChip] Prevent infinity loop!</color>");
						}
						break; // prevent infinity loop
					}
				}
		}

		public void FirstChipGeneration()
		{
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					// Pass 1: cells without a slot or under a block get -1, so the later passes
					// skip them.
					if (!slots[x, y] || blocks[x, y] > 0)
						chips[x, y] = -1;
				}
			}
			// Pass 2: only cells still at 0 are rolled; cells that already hold a positive value
			// keep it.
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
					if (chips[x, y] == 0) // NO chip yet
						NewRandomChip(x, y, false);
			}
			// Pass 3 undoes the +1 from NewRandomChip, so a stored 3 becomes id 2. Preset values
			// are shifted as well, so they must be written one-based.
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
					if (chips[x, y] > 0)
						chips[x, y]--;
			}
		}
	}
}
