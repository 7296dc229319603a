using UnityEngine;
using System.Collections;



public class BlockPointController : MonoBehaviour {
    public int blockRow; // get item row
    public int blockColumn;  // get item colunm

    private BlockPoint bp;

    public BLOCKS_TYPE blockType = BLOCKS_TYPE.BT_EMPTY;
    private LevelConstructorController _constructorController;

    [SerializeField]
    private GameObject blockHolder;


    void Awake () {

        ConstructorEventsPull.Instance.SubscibeUpdate(OnUpdate); // subscribing to the block level constructor update event
	}
	
	void Start () {
        // The name must hold the row digit at index 0 and the column digit at index 2, e.g. "3_5"
        // gives row 3, column 5. A failed parse leaves 0. Names under three characters make
        // Substring throw.
        int.TryParse(gameObject.name.Substring(0, 1), out blockRow); // get item row
        int.TryParse(gameObject.name.Substring(2, 1), out blockColumn);  // get item colunm
        _constructorController = GetComponentInParent<LevelConstructorController>();

        if(blockHolder == null) {
            Debug.Log("blockcontainer not set");
        }

        bp.x = blockColumn; // this is where we pass the grid position to the block, to grid control system
        // Grid y counts from the bottom: row 0 gives y 7, row 7 gives y 0.
        bp.y = 7 - blockRow;
  }

    void OnUpdate(ArrayList list) {
        // A null or empty list leaves the current block in place.
        if(list == null || list.Count == 0) {
            return;
        }      
        // Clears the holder and the type before rebuilding, so at most one block shows per cell
        // and a cell that the list leaves out is empty.
        foreach(Transform child in blockHolder.transform) {
            GameObject.Destroy(child.gameObject);
        }
        blockType = BLOCKS_TYPE.BT_EMPTY;

        foreach(ConstructedBlock block in list) {
            if(block.point.Compare(bp)) {
                blockType = block.type;
                GameObject prefab = _constructorController.BlockPrefabs(blockType);
                Vector3 pos = blockHolder.transform.position;
                GameObject blockInstance = GameObject.Instantiate(prefab, pos, Quaternion.identity);
                blockInstance.transform.SetParent(blockHolder.transform);
                // Resets scale after parenting to the holder.
                blockInstance.transform.localScale = new Vector3(1, 1, 1);
                break;
            }
        }
    }

    public void onBlockClicked() {
        // destroy all children of blockHolder

        foreach(Transform child in blockHolder.transform) {
            GameObject.Destroy(child.gameObject);
        }

        // Clicking with the type already in this cell empties it. Any other click places the
        // current type.
        if(blockType == _constructorController.CurrentBlockType && blockType != BLOCKS_TYPE.BT_EMPTY) {
            Debug.Log("1. bl type="+ blockType);

            blockType = BLOCKS_TYPE.BT_EMPTY;
        } else {
            Debug.Log("2. bl type=" + blockType);
            blockType = _constructorController.CurrentBlockType;
        }

        // BT_EMPTY is instantiated too, so BlockPrefabs must return a prefab for it.
        GameObject prefab = _constructorController.BlockPrefabs(blockType);
        Vector3 pos = blockHolder.transform.position;
        GameObject blockInstance = GameObject.Instantiate(prefab, pos, Quaternion.identity);
        blockInstance.transform.SetParent(blockHolder.transform);
        blockInstance.transform.localScale = new Vector3(1, 1, 1);
    }
}
