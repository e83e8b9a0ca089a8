/*
 * Finds a shortest grid route by breadth-first search run backwards from the finish. SearchPath
 * floods step counts outward from the finish into the caller's grid until the flood touches the
 * start. BuildPath then walks from the start through decreasing counts down to the finish. Both
 * phases read LevelController.ins._pathWall and refuse a step when a wall string lies between the
 * two cells. The fields carry state from the flood to the walk, so BuildPath only makes sense
 * right after a SearchPath that reached the start.
 */
using System.Collections.Generic;
using static MathTools;

public class BFSAlgorythm
{
	/// <summary>
	/// This is the array the caller passed, not a copy, so the distances written during the search
	/// remain in the caller's grid after the call.
	/// </summary>
	private int[,] _map;
	/// <summary>
	/// Distance of the cell from which the start was reached; the returned path has _level + 1
	/// cells.
	/// </summary>
	private int _level;
	/// <summary>
	/// Frontier of the flood. The start is enqueued just before the loop breaks, so a non-empty
	/// queue after the loop means the start was found.
	/// </summary>
	private Queue<IntVector2> _queue;

	/// <summary>
	/// Changes grid in place: finish becomes 0, visited cells get their distance, and start holds
	/// 20000 until it is reached. Passable unvisited cells must start above any reachable distance
	/// or they are never entered; -5 marks a blocked cell. If start equals finish, the 0 overwrites
	/// the marker and the result is empty.
	/// </summary>
	public IntVector2[] SearchPath(int[,] grid, IntVector2 start, IntVector2 finish)
	{
		_map = grid;
		_queue = new Queue<IntVector2>();

		// The flood begins at the finish, so each number counts steps to the finish and the path
		// can be read by walking downhill from the start.
		_queue.Enqueue(finish);
		_map[start.x, start.y] = 20000;
		_map[finish.x, finish.y] = 0;

		while (_queue.Count != 0)
		{
			IntVector2 current = _queue.Dequeue();
			// Step to x-1 is refused when the current cell carries any vertical wall variant. Each
			// direction breaks out as soon as Check reports the start.
			if (((LevelController.ins._pathWall[current.x, current.y] != "WallVertical") && (LevelController.ins._pathWall[current.x, current.y] != "WallHor&Ver") && (LevelController.ins._pathWall[current.x, current.y] != "WallCrackVertical") && (LevelController.ins._pathWall[current.x, current.y] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[current.x, current.y] != "WallStoneVertical") && (LevelController.ins._pathWall[current.x, current.y] != "WallStoneHor&Ver")) && Check(current, new IntVector2(current.x - 1, current.y)))
			{
				break;
			}
			// Bounded by the level width because _pathWall is indexed at x+1 before Check tests
			// bounds against _map.
			if (current.x + 1 < LevelController.ins._model.level.levelWidth)
			{
				if (((LevelController.ins._pathWall[current.x + 1, current.y] != "WallVertical") && (LevelController.ins._pathWall[current.x + 1, current.y] != "WallHor&Ver") && (LevelController.ins._pathWall[current.x + 1, current.y] != "WallCrackVertical") && (LevelController.ins._pathWall[current.x + 1, current.y] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[current.x + 1, current.y] != "WallStoneVertical") && (LevelController.ins._pathWall[current.x + 1, current.y] != "WallStoneHor&Ver")) && Check(current, new IntVector2(current.x + 1, current.y)))
				{
					break;
				}
			}
			// Step to y-1 is refused by a horizontal wall variant on the neighbour, the same cell
			// BuildPath tests for this move.
			if (((current.y - 1 >= 0) && (LevelController.ins._pathWall[current.x, current.y - 1] != "WallHorizontal") && (LevelController.ins._pathWall[current.x, current.y - 1] != "WallHor&Ver") && (LevelController.ins._pathWall[current.x, current.y - 1] != "WallCrackHorizontal") && (LevelController.ins._pathWall[current.x, current.y - 1] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[current.x, current.y - 1] != "WallStoneHorizontal") && (LevelController.ins._pathWall[current.x, current.y - 1] != "WallStoneHor&Ver")) && Check(current, new IntVector2(current.x, current.y - 1)))
			{
				break;
			}
			// Step to y+1 is refused by a horizontal wall on the current cell. So a cell's
			// horizontal wall separates it from y+1, and its vertical wall separates it from x-1.
			if (((LevelController.ins._pathWall[current.x, current.y] != "WallHorizontal") && (LevelController.ins._pathWall[current.x, current.y] != "WallHor&Ver") && (LevelController.ins._pathWall[current.x, current.y] != "WallCrackHorizontal") && (LevelController.ins._pathWall[current.x, current.y] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[current.x, current.y] != "WallStoneHorizontal") && (LevelController.ins._pathWall[current.x, current.y] != "WallStoneHor&Ver")) && Check(current, new IntVector2(current.x, current.y + 1)))
			{
				break;
			}
		}
		// An empty queue means the flood used up every reachable cell without touching the start.
		if (_queue.Count == 0)
		{
			return new IntVector2[0];
		}
		return BuildPath(start);
	}

	/// <summary>
	/// Claims next when it holds a value larger than the current distance: it is enqueued and
	/// numbered current + 1. If it is the 20000 start marker instead, it returns true and the
	/// marker stays. Cells with equal or smaller values are already numbered and are left alone.
	/// </summary>
	private bool Check(IntVector2 current, IntVector2 next)
	{
		if (!CheckBounds(next.x, next.y, false))
		{
			return false;
		}
		int currentDistance = _map[current.x, current.y];
		int nextValue = _map[next.x, next.y];
		if (nextValue > currentDistance)
		{
			_queue.Enqueue(next);
			// Updated on every enqueue; only its value at the moment the start is found is used.
			_level = currentDistance;
			if (_map[next.x, next.y] == 20000)
			{
				return true;
			}
			_map[next.x, next.y] = currentDistance + 1;
		}
		return false;
	}

	private bool CheckBounds(int x, int y, bool checkPath = false)
	{
		// True for cells inside _map whose value is not -5.
		return ((((((x >= 0) && (y >= 0)) && (x < _map.GetLength(0))) && (y < _map.GetLength(1))) && (_map[x, y] != -5)) && ((_map[x, y] != -5) || checkPath));
	}

	private IntVector2[] BuildPath(IntVector2 pos)
	{
		// Example: finish 0, middle cell 1, start found from the middle, so _level = 1. The array
		// holds the middle cell, then the finish; the start itself is excluded.
		IntVector2[] array = new IntVector2[_level + 1];
		int distance = _level + 1;
		for (int i = 0; i < _level + 1; i++)
		{
			// distance runs from _level down to 0, so each step must land on a neighbour exactly
			// one step closer to the finish.
			distance--;
			// Neighbours are tried in the order x-1, x+1, y-1, y+1 under the flood's wall rules,
			// so among equal-length routes the first matching direction wins. If none matches,
			// array[i] keeps its default and pos does not move.
			if (((CheckBounds(pos.x - 1, pos.y, true) && (_map[pos.x - 1, pos.y] == distance)) && (LevelController.ins._pathWall[pos.x, pos.y] != "WallVertical") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallHor&Ver") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallCrackVertical") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallStoneVertical") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallStoneHor&Ver")))
			{
				array[i] = new IntVector2(pos.x - 1, pos.y);
				pos = new IntVector2(pos.x - 1, pos.y);
			}
			else if (((CheckBounds(pos.x + 1, pos.y, true) && (_map[pos.x + 1, pos.y] == distance)) && (LevelController.ins._pathWall[pos.x + 1, pos.y] != "WallVertical") && (LevelController.ins._pathWall[pos.x + 1, pos.y] != "WallHor&Ver") && (LevelController.ins._pathWall[pos.x + 1, pos.y] != "WallCrackVertical") && (LevelController.ins._pathWall[pos.x + 1, pos.y] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[pos.x + 1, pos.y] != "WallStoneVertical") && (LevelController.ins._pathWall[pos.x + 1, pos.y] != "WallStoneHor&Ver")))
			{
				array[i] = new IntVector2(pos.x + 1, pos.y);
				pos = new IntVector2(pos.x + 1, pos.y);
			}
			else if (((CheckBounds(pos.x, pos.y - 1, true) && (_map[pos.x, pos.y - 1] == distance)) && (LevelController.ins._pathWall[pos.x, pos.y - 1] != "WallHorizontal") && (LevelController.ins._pathWall[pos.x, pos.y - 1] != "WallHor&Ver") && (LevelController.ins._pathWall[pos.x, pos.y - 1] != "WallCrackHorizontal") && (LevelController.ins._pathWall[pos.x, pos.y - 1] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[pos.x, pos.y - 1] != "WallStoneHorizontal") && (LevelController.ins._pathWall[pos.x, pos.y - 1] != "WallStoneHor&Ver")))
			{
				array[i] = new IntVector2(pos.x, pos.y - 1);
				pos = new IntVector2(pos.x, pos.y - 1);
			}
			else if (((CheckBounds(pos.x, pos.y + 1, true) && (_map[pos.x, pos.y + 1] == distance)) && (LevelController.ins._pathWall[pos.x, pos.y] != "WallHorizontal") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallHor&Ver") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallCrackHorizontal") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallCrackHor&Ver") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallStoneHorizontal") && (LevelController.ins._pathWall[pos.x, pos.y] != "WallStoneHor&Ver")))
			{
				array[i] = new IntVector2(pos.x, pos.y + 1);
				pos = new IntVector2(pos.x, pos.y + 1);
			}
		}
		return array;
	}
}
