using UnityEngine;


//This class serves as a block type selector in the level constructor
//which will let the user take one of the given blocks
public class BlockSelectorController : MonoBehaviour {

    [SerializeField]
    private GameObject hiLight; // for hightlighing selected block type in constructor interface
	private LevelConstructorController _constructorController;

    [SerializeField]
    private GameObject blockHolder;

    [SerializeField]
    private BLOCKS_TYPE blockType = BLOCKS_TYPE.BT_EMPTY;	


    void Start () {

		_constructorController = GetComponentInParent<LevelConstructorController>();
        if(blockHolder == null) {
            Debug.Log("blockcontainer not set");
        }
        // Builds one preview of this selector's type, once at start.
        GameObject prefab = _constructorController.BlockPrefabs(blockType);
        Vector3 pos = blockHolder.transform.position;
        GameObject blockInstance = GameObject.Instantiate(prefab, pos, Quaternion.identity);
        blockInstance.transform.SetParent(blockHolder.transform);
    }
	
 
    void Update () {

        // Checked every frame, so only the selector matching the controller's current type is
        // highlighted.
        if(blockType == _constructorController.CurrentBlockType) {
            hiLight.SetActive(true);
        } else {
            hiLight.SetActive(false);
        }
    }

    public void onSelectorClicked() {
            // Cells use this type on their next click.
            _constructorController.CurrentBlockType = blockType;
    }



}
