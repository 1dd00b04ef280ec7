/*
 * A slot-style reel. Start lays copies of reelTable in a column 120 units apart, with wrap-around
 * copies at both ends. AnimetionStart picks the stop index and sets status to 1. Update scrolls
 * down at two reel lengths per second and wraps by one reel length, adding one to status per wrap.
 * Once status exceeds 3 it snaps to the stop position when a step crosses it, then sets status to
 * 100 and shows the stop marker and button.
 */
using UnityEngine;

public class Reel : MonoBehaviour
{
    [System.Serializable]
    public class Item{
        private const string CRYSTAL_IMAGE = "rogin_reel_icon01";
        private const string WING_IMAGE = "rogin_reel_icon02";

        public enum itemType{
            crystal,
            wing,
        }
        public itemType type;
        public int num;
        public string spriteName(){
            switch(type){
            case itemType.crystal:
                return CRYSTAL_IMAGE;
            case itemType.wing:
                return WING_IMAGE;
            default:
                return string.Empty;
            }
        }
        /// <summary>
        /// Display text for the item, used by getItemName for the stopped entry.
        /// </summary>
        public override string ToString(){
            switch(type){
            case itemType.crystal:
                return "藍寶石 : " + num + "個";
            case itemType.wing:
                return "口袋中的金羽毛 : " + num + "根";
            default:
                return string.Empty;
            }
        }
    }
    private const float SIZE = 120f;

    [SerializeField] private Item[] reelTable;
    [SerializeField] private GameObject stopObject;
    [SerializeField] private GameObject button;

    private int stopIndex;
    private float stopPos;
    private float reelLength;
    private float speed;

    private int status;
    
    // Use this for initialization
    void Start()
    {
        // Runs from -1 to Length+1, one copy below and two above the table. Example with 3 items:
        // i=-1 shows item 2, and i=3 and i=4 show items 0 and 1.
        for( int i=-1; i<(reelTable.Length+2); i++){
            // Adding Length keeps n non-negative for i=-1; reelTable must not be empty.
            int n = (i + reelTable.Length) % reelTable.Length;
            ReelItem obj = ObnedorTools.CreateFromResourcePrefabInParent<ReelItem>("Prefabs/Display/ReelItem", gameObject);
            obj.imageName(reelTable[n].spriteName());
            obj.num(reelTable[n].num);
            obj.gameObject.transform.localPosition = new Vector3(0f, i*SIZE, 0f);
        }
        reelLength = reelTable.Length * SIZE;
        // Example: 3 items give a 360-unit reel and 720 units per second, so one lap takes half a
        // second.
        speed = reelLength * 2f;
    }
    
    // Update is called once per frame
    void Update()
    {
        if( status == 0){
            return;
        }

        if( status < 10){
            float y = gameObject.transform.localPosition.y;
            y -= Time.deltaTime * speed;
            if( status > 3){
                // Snaps when the previous y was above stopPos and this step reaches or passes it.
                if((gameObject.transform.localPosition.y > stopPos)
                   && (stopPos >= y)){
                    y = stopPos;
                    status = 100;
                    stopObject.SetActive(true);
                    button.SetActive(true);
                }
                else if((gameObject.transform.localPosition.y > (stopPos - reelLength))
                        && ((stopPos - reelLength) >= y)){
                    y = stopPos;
                    status = 100;
                    stopObject.SetActive(true);
                    button.SetActive(true);
                }
            }
            // Wrapping by one reel length keeps the layout seamless, and status counts the laps.
            if( y < -reelLength){
                y += reelLength;
                status++;
            }
            Vector3 pos = gameObject.transform.localPosition;
            gameObject.transform.localPosition = new Vector3( pos.x, y, pos.z);
        }
    }
    /// <summary>
    /// Ignored unless idle. In the shown code status never returns to 0, so a reel can be started
    /// once.
    /// </summary>
    public void AnimetionStart( int stop){
        if( status == 0){
            stopIndex = stop;
            // Example: stop 2 gives stopPos -240, which places item 2 at the reel origin.
            stopPos = -SIZE * stopIndex;
            status = 1;
        }
    }
    public string getItemName(){
        return reelTable[stopIndex].ToString();
    }
}
