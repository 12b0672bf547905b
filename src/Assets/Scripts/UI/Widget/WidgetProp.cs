/*
 * Drives one upgrade row in the prop shop for the prop chosen by propType. Start wires the upgrade
 * button and fills the localized name and labels for that type. Refresh reads the prop's current
 * level from PropManager, along with the info for that level and the next one, and writes the
 * numbers, the price and its colour. It also sets the notEnough flag that the button handler
 * checks. A click either shows an alert or upgrades through PropManager, then asks the parent
 * PropShop to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WidgetProp : MonoBehaviour {

	public PropType propType;
	public Button buttonUpgrade;
	public Text num1a,num1b, num2a, num2b, textGold, name,label1, label2;
	public Image upgrade;
	public Text level;
	public Image maxImage;
	/// <summary>
	/// Set only by Refresh; until the first Refresh it stays false, so a click goes straight to the
	/// upgrade path.
	/// </summary>
	private bool notEnough = false;
	protected void Start()
	{
		buttonUpgrade.onClick.AddListener(() => {
			// With too little gold the click only plays the button audio and shows a localized
			// alert; nothing is bought.
			if(notEnough)
			{
				MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
				string text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00031");
				DlgAlert.Show(text);
			}else{
				MonoSingleton<AudioManager>.Instance().PlayLevelUp();
				// The enclosing PropShop, if there is one, is asked to refresh after the upgrade.
				PropManager.PropUpgrade(propType);
				PropShop shop = GetComponentInParent<PropShop>();
				if(shop)
				{
					shop.Refresh();
				}
			}
			
		});
		MonoSingleton<GameManager>.Instance().SetImageSprite(upgrade, "Image_00024", true);

		// Labels follow the values Refresh fills: gun types use both label rows, Invincible,
		// Magent and GoldX2 only label2, RecoverLife label2 with its own text, and Shield only the
		// name.
		switch(propType)
		{
		case PropType.ImPlusGun:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00013");
			label1.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00022");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");
			break;
		case PropType.IonGun:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00014");
			label1.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00022");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");
			break;
		case PropType.ProjectileGun:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00015");
			label1.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00022");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");

			break;
		case PropType.ScatterGun:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00016");
			label1.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00022");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");
			break;
		case PropType.Invincible:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00017");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");
			break;
		case PropType.Magent:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00018");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");
			break;
		case PropType.GoldX2:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00019");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");
			break;
		case PropType.RecoverLife:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00020");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00024");
			break;
		case PropType.Shield:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00021");
			break;
		case PropType.SoundWaveGun:
			name.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00034");
			label1.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00022");
			label2.text = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00023");
			break;
		}
	}

	public void Refresh()
	{
		// The info for curLevel + 1 is looked up to show the next value; a null result marks the
		// maximum level.
		int curLevel = PropManager.GetPropLevel(propType);
		GameData.PropLevelInfo curInfo = PropManager.GetPropInfo(propType, curLevel);
		GameData.PropLevelInfo nextInfo = PropManager.GetPropInfo(propType, curLevel + 1);

		// The level is padded to two digits, so level 3 reads LV.03 and level 12 reads LV.12.
		level.text = "LV." + curLevel.ToString().PadLeft(2, '0');

		switch(propType)
		{
		case PropType.ImPlusGun:
		case PropType.IonGun:
		case PropType.ProjectileGun:
		case PropType.ScatterGun:
		case PropType.SoundWaveGun:
			num1a.text = curInfo.value.ToString();
			num2a.text = curInfo.time.ToString();
			// At the top level both columns show the current value, so the row reads as unchanged.
			if(nextInfo == null)
			{
				num1b.text = num1a.text;
				num2b.text = num2a.text;
			}else{
				num1b.text = nextInfo.value.ToString();
				num2b.text = nextInfo.time.ToString();
			}
			break;
		case PropType.Invincible:
		case PropType.Magent:
		case PropType.GoldX2:
			num1a.text = curInfo.time.ToString();
			if(nextInfo == null)
			{
				num1b.text = num1a.text;

			}else{
				num1b.text = nextInfo.time.ToString();
			}
			break;
		case PropType.Shield:
			num1a.text = curInfo.value.ToString();
			if(nextInfo == null)
			{
				num1b.text = num1a.text;

			}else{
				num1b.text = nextInfo.value.ToString();
			}
			break;
		case PropType.RecoverLife:
			num1a.text = curInfo.value.ToString() + "%";
			if(nextInfo == null)
			{
				num1b.text = num1a.text;

			}else{
				num1b.text = nextInfo.value.ToString() + "%";
			}
			break;
		}
		// The price comes from the current level's info, and the gold check below sets notEnough
		// for the button handler.
		textGold.text = curInfo.price.ToString();
		if(UserManager.instance.gold >= curInfo.price)
		{
			notEnough = false;
			textGold.color = Color.white;
		}else{
			notEnough = true;
			textGold.color = Color.red;
		}

		// With no next level, the upgrade button is hidden and the max image is shown in its
		// place.
		if(nextInfo == null)
		{
			buttonUpgrade.gameObject.SetActive(false);
			maxImage.gameObject.SetActive(true);
			MonoSingleton<GameManager>.Instance().SetImageSprite(maxImage, "Image_00063", true);
		}else{
			buttonUpgrade.gameObject.SetActive(true);
		}
	}
}
