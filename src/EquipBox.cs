/*
 * Runs one equipment upgrade box (weapon, armor or accessory, chosen by BoxType) for a character.
 * Buy and Sell clicks queue or unqueue levels and add up their gold price. Update shows the
 * receipt and Confirm only while something is queued, and enables Confirm only when the player can
 * afford it. Confirm charges the gold, applies the levels and saves. InitializeEquipBox must run
 * first, since it supplies the PlayerEntity the other steps read, and each step recomputes the
 * shown total as the stored level plus the queued count.
 */
using UnityEngine;

public class EquipBox : MonoBehaviour {
	[Header("Stage References")]
	public UILabel BoxLvl;
	public UIButton BuyBtn, SellBtn, ConfirmBtn;
	public UILabel RecieptLabel, EquipLabel;
	/// <summary>
	/// Expected to be "Weapon", "Armor" or "Accessory"; any other value leaves every computed total
	/// at 0 and skips the upgrade in ConfirmBuy.
	/// </summary>
	public string BoxType;
	[HideInInspector]public PlayerEntity PlayerCharacter;
	/// <summary>
	/// TempLvl counts levels queued but not yet bought; TempGold is their summed price, shown on
	/// RecieptLabel.
	/// </summary>
	int TempLvl, TempGold;
	
	// Use this for initialization
	void Start () {
		// Nothing is queued yet, so there is nothing to sell back.
		SellBtn.isEnabled = false;
		EventDelegate.Add(BuyBtn.onClick, AddLevel);
		EventDelegate.Add(SellBtn.onClick, SubtractLevel);
		EventDelegate.Add(ConfirmBtn.onClick, ConfirmBuy);
	}
	
	// Update is called once per frame
	void Update () {
		// The receipt and Confirm are toggled only when their active state differs from whether a
		// queue exists, so SetActive is not called every frame.
		if(TempLvl == 0){
			if(RecieptLabel.isActiveAndEnabled){
				RecieptLabel.gameObject.SetActive(false);
				ConfirmBtn.gameObject.SetActive(false);
			}
		}else{
			if(!RecieptLabel.isActiveAndEnabled){
				RecieptLabel.gameObject.SetActive(true);
				ConfirmBtn.gameObject.SetActive(true);
			}
			// Confirm stays clickable only while the queued price is at most the player's Gold.
			if(TempGold > PlayerCharacter.Gold){
				ConfirmBtn.isEnabled = false;
			}else{
				ConfirmBtn.isEnabled = true;
			}
		}
		
		// Releasing the M key discards the queued levels and their price.
		if(Input.GetKeyUp(KeyCode.M))ResetBox();
	}
	
	void ConfirmBuy(){
		
		// Gold is taken before the levels are applied, and the total is computed from the stored
		// level before the Upgrade call, then passed to the description.
		PlayerCharacter.Gold -= TempGold;
		int TempTotalLvl = 0;
		
		switch(BoxType){
			case "Weapon":
				TempTotalLvl = PlayerCharacter.WeaponLvl + TempLvl;
				PlayerCharacter.UpgradeWeapon(TempLvl);
			break;
			case "Armor":
				TempTotalLvl = PlayerCharacter.ArmorLvl + TempLvl;
				PlayerCharacter.UpgradeArmor(TempLvl);
			break;
			case "Accessory":
				TempTotalLvl = PlayerCharacter.AccessoryLvl + TempLvl;
				PlayerCharacter.UpgradeAccessory(TempLvl);
			break;
		}
		
		// Clearing the queue makes the next Update hide the receipt and Confirm; saving and
		// rechecking prices follow the upgrade.
		TempLvl = 0;
		TempGold = 0;
		PlayerCharacter.SaveData();
		PlayerCharacter.CheckItemPrices();
		UpdateEquipDescription(TempTotalLvl.ToString());
		SellBtn.isEnabled = false;
	}
	
	void AddLevel(){
		int TempTotalLvl = 0;

		TempLvl ++;

		switch(BoxType){
			case "Weapon":
				TempTotalLvl = PlayerCharacter.WeaponLvl + TempLvl;
			break;
			case "Armor":
				TempTotalLvl = PlayerCharacter.ArmorLvl + TempLvl;
			break;
			case "Accessory":
				TempTotalLvl = PlayerCharacter.AccessoryLvl + TempLvl;
			break;
		}

		// Each step costs 50 times the level it reaches: with WeaponLvl 3, the first Buy reaches 4
		// and adds 200, the second reaches 5 and adds 250, for 450 in total.
		TempGold += TempTotalLvl * 50;

		RecieptLabel.text = TempGold.ToString();
		UpdateEquipDescription(TempTotalLvl.ToString());

		// Reaching LevelCap disables Buy, which caps the queue.
		if(TempTotalLvl >= GlobalData.LevelCap){
			TempTotalLvl = GlobalData.LevelCap;
			BuyBtn.isEnabled = false;
		}
		SellBtn.isEnabled = true;
	}

	void SubtractLevel(){
		int TempTotalLvl = 0;

		switch(BoxType){
			case "Weapon":
				TempTotalLvl = PlayerCharacter.WeaponLvl + TempLvl;
			break;
			case "Armor":
				TempTotalLvl = PlayerCharacter.ArmorLvl + TempLvl;
			break;
			case "Accessory":
				TempTotalLvl = PlayerCharacter.AccessoryLvl + TempLvl;
			break;
		}

		// Refunds the price of the highest queued level before unqueuing it: from the 450 example,
		// removing level 5 subtracts 250, leaving 200, and the label then shows level 4.
		TempGold -= TempTotalLvl * 50;
		TempLvl --;
		switch(BoxType){
			case "Weapon":
				TempTotalLvl = PlayerCharacter.WeaponLvl + TempLvl;
			break;
			case "Armor":
				TempTotalLvl = PlayerCharacter.ArmorLvl + TempLvl;
			break;
			case "Accessory":
				TempTotalLvl = PlayerCharacter.AccessoryLvl + TempLvl;
			break;
		}


		RecieptLabel.text = TempGold.ToString();
		UpdateEquipDescription(TempTotalLvl.ToString());
		
		// Sell is turned off once the queue is empty, so the button cannot push TempLvl below
		// zero; TempGold is zeroed as well.
		if(TempLvl == 0){
			SellBtn.isEnabled = false;
			TempGold = 0;
		}

		// Having just stepped down one level, Buy is turned back on.
		BuyBtn.isEnabled = true;
	}

	/// <summary>
	/// Writes "Level N" plus stats that scale linearly with N, chosen by the character's name and
	/// BoxType, and puts the item name on BoxLvl; for example, a Ronin weapon at level 4 shows Atk
	/// +8, Crit* +4 and Crit +2.0. A name outside the four cases leaves only the level line.
	/// </summary>
	void UpdateEquipDescription(string CombinedLevel, string EquipStr = ""){
		EquipLabel.text = "Level "+CombinedLevel+"\n\r";

		switch(PlayerCharacter.name){
		case "Ronin":
			switch(BoxType){
			case "Weapon":
				BoxLvl.text = "Noragami";
				EquipLabel.text += "Atk +"+(float.Parse(CombinedLevel) * 2).ToString("0")+"\n\r";
				EquipLabel.text += "Crit* +"+(float.Parse(CombinedLevel) * 1).ToString("0")+"\n\r";
				EquipLabel.text += "Crit +"+(float.Parse(CombinedLevel) * 0.5f).ToString("N1");
				break;
			case "Armor":
				BoxLvl.text = "Mercenary Armor\n\r";
				EquipLabel.text += "HP +"+(float.Parse(CombinedLevel) * 3).ToString("N1")+"\n\r";
				EquipLabel.text += "Def +"+(float.Parse(CombinedLevel) * 2).ToString("0")+"\n\r";
				EquipLabel.text += "Eva +"+(float.Parse(CombinedLevel) * 0.2f).ToString("N1");
				break;
			case "Accessory":
				BoxLvl.text = "Wanderer Hat\n\r";
				EquipLabel.text += "Atk +"+(float.Parse(CombinedLevel) * 1).ToString("0")+"\n\r";
				EquipLabel.text += "LS +"+(float.Parse(CombinedLevel) * 0.3f).ToString("N1");
				break;
			}
			break;
			
				case "Samurai":
					switch(BoxType){
					case "Weapon":
						BoxLvl.text = "Imperial Katana\n\r";
						EquipLabel.text += "Atk +"+(float.Parse(CombinedLevel) * 2).ToString("0") +"";
						break;
					case "Armor":
						BoxLvl.text = "Royal Guard\n\r";
						EquipLabel.text += "HP +"+(float.Parse(CombinedLevel) * 5).ToString("0")+"\n\r";
						EquipLabel.text += "Def +"+(float.Parse(CombinedLevel) * 2).ToString("0") +"";
						break;
					case "Accessory":
						BoxLvl.text = "Dragon Shoulders\n\r";
						EquipLabel.text += "Atk +"+(float.Parse(CombinedLevel) * 2).ToString("0")+"\n\r";
						EquipLabel.text += "HP +"+(float.Parse(CombinedLevel) * 3).ToString("0")+"\n\r";
						EquipLabel.text += "Def +"+(float.Parse(CombinedLevel) * 1).ToString("0") +"";
						break;
					}
					break;
					
						case "Shinobi":
							switch(BoxType){
							case "Weapon":
								BoxLvl.text = "Assassin's Blades\n\r";
								EquipLabel.text += "Atk +"+(float.Parse(CombinedLevel) * 1).ToString("0")+"\n\r";
								EquipLabel.text += "Crit* +"+(float.Parse(CombinedLevel) * 1).ToString("N1")+"\n\r";
								EquipLabel.text += "Crit +"+(float.Parse(CombinedLevel) * 0.8f).ToString("N1");
								break;
							case "Armor":
								BoxLvl.text = "Tempest\n\r";
								EquipLabel.text += "HP +"+(float.Parse(CombinedLevel) * 3).ToString("0")+"\n\r";
								EquipLabel.text += "Def +"+(float.Parse(CombinedLevel) * 1).ToString("0")+"\n\r";
								EquipLabel.text += "Eva +"+(float.Parse(CombinedLevel) * 0.4f).ToString("N1");
								break;
							case "Accessory":
								BoxLvl.text = "Kitsune Mask\n\r";
								EquipLabel.text += "Crit* +"+(float.Parse(CombinedLevel) * 1).ToString("N1")+"\n";
								EquipLabel.text += "LS +"+(float.Parse(CombinedLevel) * 0.6f).ToString("N1");
								break;
							}
							break;
							
								case "Kannushi":
									switch(BoxType){
									case "Weapon":
										BoxLvl.text = "Fans of Wise\n\r";
										EquipLabel.text += "Atk +"+(float.Parse(CombinedLevel) * 1.5f).ToString("N1")+"\n\r";
										EquipLabel.text += "Crit* +"+(float.Parse(CombinedLevel) * 2).ToString("N1");
										break;
									case "Armor":
										BoxLvl.text = "Scholar's Robe\n\r";
										EquipLabel.text += "HP +"+(float.Parse(CombinedLevel) * 4).ToString("0")+"\n\r";
										EquipLabel.text += "Def +"+(float.Parse(CombinedLevel) * 1).ToString("0")+"\n\r";
										EquipLabel.text += "Eva +"+(float.Parse(CombinedLevel) * 0.2f).ToString("N1");
										break;
									case "Accessory":
										BoxLvl.text = "Blessed Talisman\n\r";
										EquipLabel.text += "LS +"+(float.Parse(CombinedLevel) * 0.5f).ToString("N1")+"\n\r";
										EquipLabel.text += "Crit* +"+(float.Parse(CombinedLevel) * 2).ToString("N1");
										break;
									}
									break;
		}
	}
	
	/// <summary>
	/// Must be called before use, because every other method reads PlayerCharacter's levels;
	/// ResetBox then shows the stored level.
	/// </summary>
	public void InitializeEquipBox(PlayerEntity PEntity){
		PlayerCharacter = PEntity;
		ResetBox();
	}
	
	/// <summary>
	/// Drops the queue and shows the stored level. Buy is on only while below LevelCap.
	/// </summary>
	public void ResetBox(){
		SellBtn.isEnabled = false;
		TempGold = 0;
		TempLvl = 0;
		int TempTotalLvl = 0;
		switch(BoxType){
			case "Weapon":
				TempTotalLvl = PlayerCharacter.WeaponLvl + TempLvl;
				break;
			case "Armor":
				TempTotalLvl = PlayerCharacter.ArmorLvl + TempLvl;
				break;
			case "Accessory":
				TempTotalLvl = PlayerCharacter.AccessoryLvl + TempLvl;
				break;
			}
		// For example, with LevelCap 10 a stored level of 9 keeps Buy on, while 10 turns it off.
		BuyBtn.isEnabled = TempTotalLvl < GlobalData.LevelCap;
		UpdateEquipDescription(TempTotalLvl.ToString());
	}
}
