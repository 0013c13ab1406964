using UnityEngine;
using Talvolor;

/// <summary>
/// Grid of quantityX by quantityY cell centres over the middle 90% of screen width and 80% of
/// height, centred on the origin at z -50.
/// </summary>
public class Table : MonoBehaviour {

	public int quantityX;
	public int quantityY;

	Vector3[] positions;

	void Awake ()
	{
		float width = Screen.width - Screen.width * 0.1f;
		float height = Screen.height - Screen.height * 0.2f;

		float halfWidth = width * 0.5f; // right is positive, left is negative;
		float halfHeight = height * 0.5f; // up is positive, down is negative

		// A zero count leaves an empty position array, which GetRandomPosition cannot index.
		float cellWidth = width / quantityX;
		float cellHeight = height / quantityY;

		float halfCellWidth = cellWidth * 0.5f;
		float halfCellHeight = cellHeight * 0.5f;

		positions = new Vector3[quantityX * quantityY];

		for (int h=0; h<quantityY; h++)
		{
			for (int w=0; w<quantityX; w++)
			{
				// Screen width 1000 gives width 900; with quantityX 3, cellWidth is 300 and x is
				// -300, 0 and 300.
				float x = cellWidth * w - halfWidth + halfCellWidth;
				float y = cellHeight * h - halfHeight + halfCellHeight;
				
				// Row-major: index = h * quantityX + w, and row 0 is the lowest (most negative y).
				positions[h * quantityX + w] = new Vector3(x, y, -50);
			}
		}
	}

	public Vector3 GetRandomPosition (bool isPower, out bool success)
	{
		Vector3 position;

		int ctr = 0;

		success = true;

		if (!isPower) //free position
		{
			do
			{
				position = positions[Random.Range(0, positions.Length)];
				ctr++;

				// Gives up after 50 cells blocked by a collider within radius 32; success is false
				// and the last tried cell is returned.
				if (ctr >= 50)
				{
					success = false;
					break;
				}
			} while (Physics.CheckSphere(position, 32f));
		}
		else //Safe position
		{
			do
			{
				int rand;
				do
				{
					// Needs at least 3 rows and 3 columns; otherwise no index passes IsSafeArea
					// and this loop keeps drawing.
					rand = Random.Range(0, positions.Length);
				} while (!IsSafeArea(rand));
				position = positions[rand];
				ctr++;
			
				if (ctr >= 50)
				{
					success = false;
					break;
				}
			} while (Physics.CheckSphere(position, 32f));
		}

		return position;
	}

	/// <summary>
	/// Safe means off the outer ring of the grid; in a 4 by 3 grid only indices 5 and 6 qualify.
	/// </summary>
	bool IsSafeArea (int rand)
	{
		//if not in first row
		if (rand < quantityX) //fist row
		{
			return false;
		}

		//is not in last row
		if (rand > (quantityX * (quantityY - 1)) - 1) //last row
		{
			return false;
		}

		if ((rand % quantityX) == 0 || //is in fist column
		    (rand % quantityX) == (quantityX - 1)) //is in last column
		{
			return false;
		}

		return true;
	}
}
