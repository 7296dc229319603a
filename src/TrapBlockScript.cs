/*
 * Grid block whose Position setter stores a BlockPoint and moves the transform to the matching
 * world position. Awake parks it at NULL_POS and derives the initial point from there.
 */
using UnityEngine;

public class TrapBlockScript:MonoBehaviour {
	private BlockPoint point;
	
	public BlockPoint Position {
		set{
			point = value;
			transform.position=DefineValues.BlockPointToPos(point);
		}
		get{
			return point;
		}
	}
	
	void Awake() {
		transform.position=DefineValues.NULL_POS;
		Position=DefineValues.PosToBlockPoint(transform.position);
	}
}
