/*
 * Animates a jagged line renderer along the object's local y axis, from the origin to about dis
 * units. Start copies the inspector values and sizes the node buffers. FixedUpdate advances a
 * timer by speed and slides each node from its old offset toward a new random one, drawing fresh
 * targets whenever the timer reaches delay. It also applies changes to color, width or node count
 * made at runtime.
 */
using UnityEngine;

public class Lightning : MonoBehaviour
{
	private int internalNodes;
	
	public bool runWhileOutOfSight;
	public Color color = Color.white;
	private Color internalColor;
	public float width = 1.5f;
	private float internalWidth;
	public float speed = 30;
	public float jump = 4;
	public int dis = 20;
	public int nodes = 5;
	
	private float delay = 1;
	
	public LineRenderer lineRenderer;
	private Vector3[] oldPos, curPos, newPos;
	
	private int i;
	private float curTime;
	
	void Start()
	{
		internalColor = this.color;
		this.lineRenderer = this.GetComponent<LineRenderer>();
		this.lineRenderer.enabled = true;
		this.lineRenderer.SetColors(internalColor, internalColor);
		this.internalWidth = width;
		this.lineRenderer.SetWidth(internalWidth, internalWidth);
		
		// With fewer than three nodes, no free node would remain between the two pinned ends.
		if (nodes < 3)
		{
			nodes = 3;
		}

		internalNodes = nodes;
		this.lineRenderer.SetVertexCount(internalNodes);
		oldPos = new Vector3[internalNodes];
		curPos = new Vector3[internalNodes];
		newPos = new Vector3[internalNodes];
		UpdateVectors();
	}

	void FixedUpdate()
	{
		curTime += speed * Time.deltaTime;
		
		if (curTime >= delay)
		{
			i = 0;
			UpdateVectors();
			curTime = 0;
		}
		else
		{
			while (i < internalNodes)
			{
				curPos[i] = Vector3.Slerp(oldPos[i], newPos[i], curTime / delay);
				this.lineRenderer.SetPosition(i, curPos[i]);
				i++;
			}
			i = 0;
		}
		
		if (internalColor != this.color)
		{
			internalColor = this.color;
			this.lineRenderer.SetColors(internalColor, internalColor);
		}
		
		if (internalWidth != this.width)
		{
			internalWidth = this.width;
			this.lineRenderer.SetWidth(internalWidth, internalWidth);
		}
		
		if (internalNodes != this.nodes)
		{
			internalNodes = this.nodes;
			this.lineRenderer.SetVertexCount(internalNodes);
			oldPos = new Vector3[internalNodes];
			curPos = new Vector3[internalNodes];
			newPos = new Vector3[internalNodes];
			UpdateVectors();
		}
	}
	
	private void UpdateVectors()
	{
		// Integer spacing: dis 20 with 5 nodes places nodes at y 4, 8, 12, 16 and 20, then node 0
		// is pinned to the origin.
		int spf = dis / internalNodes;
		int i = 0;
		int y = spf;
		while (i < internalNodes)
		{
			newPos[i] = new Vector3(Random.Range(-jump, jump), y, 0);
			curPos[i].y = newPos[i].y;
			// Old positions take the current x offsets, so each new jump starts from where the
			// line is now.
			oldPos[i] = curPos[i];
			i++;
			y += spf;
		}

		newPos[0] = Vector3.zero;
		curPos[0].y = newPos[0].y;
		
		newPos[internalNodes - 1].x = 0;
		curPos[internalNodes - 1].y = newPos[internalNodes - 1].y;
		
		oldPos[0] = curPos[0];
		oldPos[internalNodes - 1] = curPos[internalNodes - 1];
	}
	
	void OnBecameVisible()
	{
		enabled = true;
	}
	
	void OnBecameInvisible()
	{
		// Off-screen bolts stop animating unless runWhileOutOfSight is set.
		if (!runWhileOutOfSight)
			enabled = false;
	}
}
