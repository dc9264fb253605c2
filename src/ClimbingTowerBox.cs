/*
 * Represents one tile of the tower path. Create instantiates the prefab, and nextBox links each
 * tile to the next one, which the moving piece follows. Setting ID looks up a card with that id
 * and, if one is found, shows its head icon on the tile. Start hides the head while ID is still 0,
 * then picks the background sprite and its rotation from type.
 */
using UnityEngine;

public class ClimbingTowerBox : MonoBehaviour {

	public int index;
	public int type;
	public ClimbingTowerBox upBox;
	public ClimbingTowerBox nextBox;
	public UISprite sprite_bg;
	public UISprite sprite_boss;
	private SmartInt mID ;

	public static ClimbingTowerBox Create(){
		GameObject boxObject = Instantiate(Resources.Load("ClimbingTowerBox")) as GameObject;
		ClimbingTowerBox box = boxObject.GetComponent<ClimbingTowerBox>();
		return box;

	}

	public SmartInt ID {
		get{
			return mID;
		}
		set{
			mID = value;
			// The head is refreshed on every set, so an ID assigned between Create and Start
			// already shows the boss.
			GetBossHead(mID);
		}
	}


	void GetBossHead(SmartInt id){
		// When no card exists for the id, the head is left in its current state.
		CardData card = CardDataManager.Instance.GetNewItem ((int)id);
		if (card != null) {
			ShowBossHead (card);
		}
	}


	 void ShowBossHead(CardData cardData){
		// The head is activated before the null check; GetBossHead only calls this with a card
		// that is not null.
		sprite_boss.gameObject.SetActive (true);
		if (cardData != null) {
			sprite_boss.spriteName = cardData.GetIconName();
			sprite_boss.atlas = cardData.GetHeadAtlas();
		}
	}

	void Start () {
		
		// The boss head starts hidden and is shown only once a matching card is found; an ID set
		// before Start has already shown it.
		if((int)mID == 0){sprite_boss.gameObject.SetActive(false);}
		// Types 0 and 1 share one sprite at 0 and 90 degrees, types 2 to 5 use another at the four
		// quarter turns, and type 6 uses a third; any other value keeps the prefab's sprite.
		switch (type) {
		case 0:
			sprite_bg.spriteName = "W-49";
			sprite_bg.transform.localRotation = Quaternion.Euler(0,0,0);
			break;
		case 1:
			sprite_bg.spriteName = "W-49";
			sprite_bg.transform.localRotation = Quaternion.Euler(0,0,90);
			break;
		case 2:
			sprite_bg.spriteName = "W-47";
			sprite_bg.transform.localRotation = Quaternion.Euler(0,0,0);
			break;
		case 3:
			sprite_bg.spriteName = "W-47";
			sprite_bg.transform.localRotation = Quaternion.Euler(0,0,90);
			break;
		case 4:
		sprite_bg.spriteName = "W-47";
		sprite_bg.transform.localRotation = Quaternion.Euler(0,0,180);
			break;
		case 5:
		sprite_bg.spriteName = "W-47";
		sprite_bg.transform.localRotation = Quaternion.Euler(0,0,270);
			break;
		case 6:
		sprite_bg.transform.localRotation = Quaternion.Euler(0,0,0);
		sprite_bg.spriteName = "W-52";
			break;

		default:
			break;
		}
	}
}
