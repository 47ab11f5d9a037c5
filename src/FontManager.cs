/*
 * Shows floating number popups (damage, critical, pet, currency, treasure and others) by recycling
 * fixed pools of NGUI objects. Init must run first: it reads anchor objects from InGameScene,
 * creates every pooled object as an inactive child of its anchor and zeroes most ring indexes.
 * CreateFont then picks a pool by its Type code and turns the text into one sprite per character.
 * It lays those sprites out along x, sets the tween path, activates the object and advances that
 * pool's ring index. CreateFont never adds to a pool, so a burst of calls reuses the oldest popup
 * even if it is still showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontManager : MonoBehaviour {
	private static FontManager _Instance;
	// CreateFont's Sign and Type as WeaponList names them: a spent (minus) coin sprite number.
	public enum CreateType { CREATETYPE_SPRITE = 1 }
	public enum SpriteNumber { UPGRADE = 3 }

	/// <summary>
	/// Found with FindObjectOfType on first access and cached. While no FontManager exists in the
	/// scene it returns null, and the search repeats on each access.
	/// </summary>
	public static FontManager Instance{
		get{
			if(_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(FontManager)) as FontManager;
			}
			return _Instance;
		}
	}


	/// <summary>
	/// Both the player and the enemy damage pools are cloned from this one prefab in Init.
	/// </summary>
	public GameObject DamageFontPrefab;
	/// <summary>
	/// Init overwrites every *Pos anchor from InGameScene, so values set on them beforehand do not
	/// survive.
	/// </summary>
	public GameObject DamageFontPos;
	public GameObject eDamageFontPos;
	public GameObject MirrorDamageFont;
	public GameObject MirrorDamageFontPos;

	/// <summary>
	/// These ten-object rings are filled by Init. CreateFont wraps their indexes back to 0 after 9,
	/// so the wrap value must match the pool size.
	/// </summary>
	public List<GameObject> DamageFontList = new List<GameObject>();
	public List<GameObject> EnemyDamageFontList = new List<GameObject>();
	public List<GameObject> MirrorDamageFontList = new List<GameObject>();
	/// <summary>
	/// Init zeroes DamageIndex, while MirrorDamageIndex and eDamageIndex keep whatever value they
	/// already hold.
	/// </summary>
	public int DamageIndex;
	public int MirrorDamageIndex;
	public int eDamageIndex;

	public GameObject GoodsFont;
	public GameObject GoodsFontPos;
	public List<GameObject> GoodsFontList = new List<GameObject>();
	public int GoodsIndex;
	/// <summary>
	/// Init fills these five anchors. CreateFont uses slots 0 to 3 for Types 3 to 6 (index Type-3)
	/// and slot 4 for Type 13, and copies the anchor's localPosition as the popup's start.
	/// </summary>
	GameObject[] GoodsPos = new GameObject[5];

	/// <summary>
	/// This is the only ring that wraps by PetFontList.Count rather than a fixed number, so it
	/// follows the 20 objects Init creates.
	/// </summary>
	public int PetFontIndex;
	public GameObject PetFontPos;
	public GameObject PetFont;
	public List<GameObject> PetFontList = new List<GameObject>();

	/// <summary>
	/// A five-object ring whose index wraps after 4.
	/// </summary>
	public int PetFxFontIndex;
	public GameObject PetFxFontPos;
	public GameObject PetFxFont;
	public List<GameObject> PetFxFontList = new List<GameObject>();

	public int CriFontIndex;
	public GameObject CriFontPos;
	public GameObject CriFont;
	public List<GameObject> CriFontList = new List<GameObject>();

	/// <summary>
	/// A five-object ring whose index wraps after 4.
	/// </summary>
	public int TreasureFontIndex;
	public GameObject TreasureFontPos;
	public GameObject TreasureFont;
	public List<GameObject> TreasureFontList = new List<GameObject>();

	/// <summary>
	/// Must run before CreateFont and after InGameScene has its anchors. Every pooled object starts
	/// inactive. Calling Init again appends another full set to each list instead of replacing it.
	/// </summary>
	public void Init () {
		DamageFontPos = InGameScene.Instance.DamagePos;
		MirrorDamageFontPos = InGameScene.Instance.DamagePos;
		eDamageFontPos 	= InGameScene.Instance.eDamagePos;
		GoodsFontPos 	= InGameScene.Instance.GoodsPos;
		PetFontPos	 	= InGameScene.Instance.PetFontPos;
		PetFxFontPos 	= InGameScene.Instance.PetFxFontPos;
		CriFontPos 		= InGameScene.Instance.DamagePos;
		TreasureFontPos = InGameScene.Instance.TreasureFontPos;

		// Slots 0 to 2 and 4 hold the parent of each label, while slot 3 holds UserExp itself.
		GoodsPos[0] = InGameScene.Instance.UserCoinLabel.transform.parent.gameObject;
		GoodsPos[1] = InGameScene.Instance.UserFilmLabel.transform.parent.gameObject;
		GoodsPos[2] = InGameScene.Instance.UserJewelLabel.transform.parent.gameObject;
		GoodsPos[3] = InGameScene.Instance.UserExp.gameObject;
		GoodsPos[4] = InGameScene.Instance.FanLetter.transform.parent.gameObject;

		// One loop fills all five ten-object pools. Critical popups are parented to DamageFontPos,
		// not CriFontPos, although Init points both at DamagePos.
		for(int i=0; i<10; i++)
		{
			GameObject pData = NGUITools.AddChild(DamageFontPos, DamageFontPrefab);
			pData.SetActive(false);
			DamageFontList.Add(pData);

			pData = NGUITools.AddChild(eDamageFontPos, DamageFontPrefab);
			pData.SetActive(false);
			EnemyDamageFontList.Add(pData);

			GameObject pGoodsData = NGUITools.AddChild(GoodsFontPos,GoodsFont);
			pGoodsData.SetActive(false);
			GoodsFontList.Add(pGoodsData);

			GameObject pCriData = NGUITools.AddChild(DamageFontPos,CriFont);
			pCriData.SetActive(false);
			CriFontList.Add(pCriData);

			GameObject pMirrorData = NGUITools.AddChild(MirrorDamageFontPos, MirrorDamageFont);
			pMirrorData.SetActive(false);
			MirrorDamageFontList.Add(pMirrorData);
		}

		// The pet pool holds 20 objects, twice the size of the damage pools.
		for(int i=0; i<20; i++)
		{
			GameObject pData = NGUITools.AddChild(PetFontPos,PetFont);
			pData.SetActive(false);
			PetFontList.Add(pData);
		}

		// Pet effect popups get a pool of five.
		for(int i=0; i<5; i++)
		{
			GameObject pData = NGUITools.AddChild(PetFxFontPos,PetFxFont);
			pData.SetActive(false);
			PetFxFontList.Add(pData);
		}
		// Treasure popups get a pool of five.
		for(int i=0; i<5; i++)
		{
			GameObject pData = NGUITools.AddChild(TreasureFontPos,TreasureFont);
			pData.SetActive(false);
			TreasureFontList.Add(pData);
		}
		DamageIndex = 0;
		GoodsIndex = 0;
		PetFontIndex = 0;
		PetFxFontIndex = 0;
		CriFontIndex = 0;
		TreasureFontIndex = 0;
	}

	//If Type == 0 , DamageFont will show on DamagePos
	//If Type == 1 , CriFont will show on DamagePos
	//If Type == 2 , PetFont will show on PetFontPos
	//If Type == 3 , GoodsFont will show on GoodsFontPos
	public void CreateFont(int Sign, int Type, string Value, bool bConvert = true){
		// For the currency-style Types (3 to 6, 8 to 10, 13, 14), a Sign of 0 shows "+" and any
		// other value shows "-". Any Type not handled by a case below does nothing. Every
		// character of the final text must name a sprite, except '.', which maps to "Dot".
		string Dummy = string.Empty;
		switch( Type ){
		case 0:
			// With bConvert set, Value is passed through GameManager.ChangeMoney and the result is
			// displayed. With bConvert false, Value is shown exactly as given.
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			DamageFontList[DamageIndex].SetActive(true);
			DamageFont pdFont = DamageFontList[DamageIndex].GetComponent<DamageFont>();
			
			// CheckLength gets the character count before any ChildImage slot is written. The
			// loops below index ChildImage up to Dummy.Length-1, so at least that many slots must
			// exist afterwards.
			pdFont.CheckLength(Dummy.Length);
			for(int i=0;i<Dummy.Length;i++){
				// Char code 46 is '.', which is drawn with the Dot sprite. Every other character
				// becomes its own sprite name, so the digits use sprites named "0" to "9".
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					pdFont.ChildImage[i].spriteName = "Dot";
				}
				else{
					pdFont.ChildImage[i].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			int minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			int temp = 1;
			// Glyphs sit 21 apart starting at x=21. The first Dot is pulled left by 5 and every
			// glyph after it by 10, which tightens the spacing around the dot. For "12.5" this
			// gives 21, 42, 63-5=58 and 84-10=74.
			for(int i=0;i<Dummy.Length;i++){
				if( pdFont.ChildImage[i].spriteName == "Dot" ){
					minus = 5;
				}
				pdFont.ChildImage[i].transform.localPosition = new Vector3(21.0f*(i+1)-(minus*temp),0.0f,0.0f);
				// temp rises to 2 only once, right after the first dot. Any later dot keeps the
				// same 10-unit shift instead of adding more.
				if( minus == 5 && temp == 1 ){
					temp++;
				}
			}
			// Slots beyond the text are hidden, so a shorter number does not leave digits from the
			// pooled object's earlier use.
			if( Dummy.Length < pdFont.ChildImage.Length ){
				for(int i= Dummy.Length;i<pdFont.ChildImage.Length;i++){
					pdFont.ChildImage[i].gameObject.SetActive(false);
				}
			}
			// Wraps after 9 to match the ten damage objects Init creates.
			if( DamageIndex == 9 ){
				DamageIndex=0;
			}
			else{
				DamageIndex++;
			}
			break;
		case 1:
		// Type 12 follows the same critical path as Type 1 but is tinted cyan instead of red.
		case 12:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			CriFontList[CriFontIndex].SetActive(true);
			DamageFont pCriFont = CriFontList[CriFontIndex].GetComponent<DamageFont>();
			
			pCriFont.CheckLength(Dummy.Length);
			if( Type == 12 ){pCriFont.ChangeColor(new Color32(0x00,0xD5,0xFF, 0xFF));}
			else{pCriFont.ChangeColor(new Color32(0xFF,0x00,0x00,0xFF));}
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					pCriFont.ChildImage[i].spriteName = "Dot";
				}
				else{
					pCriFont.ChildImage[i].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			// Random.Range with int arguments excludes the upper bound, so x is between 50 and 79.
			// The popup then rises from y=20 to y=180 at that x.
			int RX = Random.Range(50,80);
			CriFontList[CriFontIndex].transform.localPosition = new Vector3(RX,20f,0.0f);
			CriFontList[CriFontIndex].GetComponent<TweenPosition>().from = new Vector3(RX,20f,0.0f);
			CriFontList[CriFontIndex].GetComponent<TweenPosition>().to = new Vector3(RX,180f,0.0f);
			
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			// This loop runs over every slot, not just the text's slots, and centres the text with
			// x = 26*i - 13*(Dummy.Length-1). For three glyphs this gives -26, 0 and 26. Slots
			// past the text are hidden just below.
			int len = pCriFont.ChildImage.Length;
			for(int i=0;i<len;i++){
				if( pCriFont.ChildImage[i].spriteName == "Dot" ){
					minus = 5;
				}
				pCriFont.ChildImage[i].transform.localPosition = new Vector3(26.0f*i - 13 * (Dummy.Length-1) - (minus*temp),0.0f,0.0f);
				if( minus == 5 && temp == 1 ){
					temp++;
				}
			}
			// CriImage is 225 wide when the text fills every slot and loses 28 for each unused
			// slot. With two slots unused it is 225-56=169.
			pCriFont.CriImage.width = 225 - (28 * (pCriFont.ChildImage.Length - Dummy.Length));
			if( Dummy.Length < pCriFont.ChildImage.Length ){
				for(int i= Dummy.Length;i<pCriFont.ChildImage.Length;i++){
					pCriFont.ChildImage[i].gameObject.SetActive(false);
				}
			}
			if( CriFontIndex == 9 ){
				CriFontIndex=0;
			}
			else{
				CriFontIndex++;
			}
			break;
		case 2:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			PetFontList[PetFontIndex].SetActive(true);
			DamageFont pPetFont = PetFontList[PetFontIndex].GetComponent<DamageFont>();
			
			pPetFont.CheckLength(Dummy.Length);
			
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					pPetFont.ChildImage[i].spriteName = "Dot";
				}
				else{
					pPetFont.ChildImage[i].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			if( Dummy.Length < pPetFont.ChildImage.Length ){
				for(int i= Dummy.Length;i<pPetFont.ChildImage.Length;i++){
					pPetFont.ChildImage[i].gameObject.SetActive(false);
				}
			}
			// Pet popups always start at x=80 and rise from y=20 to y=180.
			RX = 80;
			PetFontList[PetFontIndex].transform.localPosition = new Vector3(RX,20f,0.0f);
			PetFontList[PetFontIndex].GetComponent<TweenPosition>().from = new Vector3(RX,20f,0.0f);
			PetFontList[PetFontIndex].GetComponent<TweenPosition>().to = new Vector3(RX,180f,0.0f);
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			for(int i=0;i<Dummy.Length;i++){
				if( pPetFont.ChildImage[i].spriteName == "Dot" ){
					minus = 5;
				}
				// The spacing is 18 but the centring term uses 13. For "12" this gives x=-13 and
				// x=5, before any dot shift.
				pPetFont.ChildImage[i].transform.localPosition = new Vector3(18.0f*i - 13 * (Dummy.Length-1) - (minus*temp),0.0f,0.0f);
				if( minus == 5 && temp == 1 ){
					temp++;
				}
			}
			
			if( PetFontIndex == PetFontList.Count-1 ){
				PetFontIndex=0;
			}
			else{
				PetFontIndex++;
			}
			break;
		case 3:
		// Types 3 to 6 share the goods pool and GoodsIndex with Type 13 and differ only in anchor
		// and tint.
		case 4:
		case 5:
		case 6:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			GoodsFont pfont = GoodsFontList[GoodsIndex].GetComponent<GoodsFont>();
			pfont.ChangeDeapth(20);
			// One extra slot is requested because slot 0 holds the sign and the text begins at
			// slot 1.
			pfont.CheckLength(Dummy.Length+1);
			// Type-3 picks the GoodsPos anchor, so only Types 3 to 6 reach this line. The tween
			// lifts the popup 50 units above the anchor.
			GoodsFontList[GoodsIndex].transform.localPosition = GoodsPos[Type-3].transform.localPosition;
			GoodsFontList[GoodsIndex].GetComponent<TweenPosition>().from = GoodsPos[Type-3].transform.localPosition;
			GoodsFontList[GoodsIndex].GetComponent<TweenPosition>().to = new Vector3(GoodsPos[Type-3].transform.localPosition.x,
			                                                         GoodsPos[Type-3].transform.localPosition.y+50.0f,
			                                                         GoodsPos[Type-3].transform.localPosition.z);
			// Types 8 to 10 reuse the tints of Types 3 to 5, and Type 14 reuses the tint of Type
			// 3.
			if( Type == 3 ){
				pfont.ChangeColor(new Color(1.0f,0.80784315f,0.0f));
			}
			else if( Type == 4 ){
				pfont.ChangeColor(new Color(0.688f,0.80784315f,0.6627451f));
			}
			else if( Type == 5 ){
				pfont.ChangeColor(new Color(0.7882353f,0.40392157f,0.16862746f));
			}
			else if( Type == 6 ){
				pfont.ChangeColor(new Color(1.0f,1.0f,1.0f));
			}
			GoodsFontList[GoodsIndex].SetActive(true);
			if( Sign == 0 ){
				pfont.ChildImage[0].spriteName = "+";
			}
			else{
				pfont.ChildImage[0].spriteName = "-";
			}
			bool bLeft = false;
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					// Text goes into slot i+1 because slot 0 already holds the sign.
					pfont.ChildImage[i+1].spriteName = "Dot";
				}
				else{
					pfont.ChildImage[i+1].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			if( bLeft ){
				for(int i=0;i<Dummy.Length;i++){
					if( pfont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pfont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pfont.ChildImage.Length ){
					for(int i= Dummy.Length;i<pfont.ChildImage.Length;i++){
						pfont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			else{
				// Sign and text are laid out together, 15 apart from x=0. "+1.5" gives "+" at 0,
				// "1" at 15, Dot at 30-5=25 and "5" at 45-10=35.
				for(int i=0;i<Dummy.Length + 1;i++){
					if( pfont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pfont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pfont.ChildImage.Length ){
					// Hiding starts at Dummy.Length+1 because the sign occupies one extra slot.
					for(int i= Dummy.Length + 1;i<pfont.ChildImage.Length;i++){
						pfont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			// Wraps after 9 to match the ten goods objects.
			if( GoodsIndex == 9 ){
				GoodsIndex=0;
			}
			else{
				GoodsIndex++;
			}
			break;
		case 7:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			// Enemy damage keeps its pooled position and tween. Only the glyphs are rewritten and
			// laid out.
			EnemyDamageFontList[eDamageIndex].SetActive(true);
			bLeft = false;
			DamageFont peDamageFont = EnemyDamageFontList[eDamageIndex].GetComponent<DamageFont>();
			
			peDamageFont.CheckLength(Dummy.Length);
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					peDamageFont.ChildImage[i].spriteName = "Dot";
				}
				else{
					peDamageFont.ChildImage[i].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			if( bLeft ){
				for(int i=0;i<peDamageFont.ChildImage.Length;i++){
					if( peDamageFont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					peDamageFont.ChildImage[i].transform.localPosition = new Vector3(21.0f*i - (minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < peDamageFont.ChildImage.Length ){
					for(int i= Dummy.Length;i<peDamageFont.ChildImage.Length;i++){
						peDamageFont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			else{
				// All slots are placed 21 apart starting at x=0, and the slots beyond the text are
				// then hidden.
				for(int i=0;i<peDamageFont.ChildImage.Length;i++){
					if( peDamageFont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					peDamageFont.ChildImage[i].transform.localPosition = new Vector3(21.0f*i - (minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < peDamageFont.ChildImage.Length ){
					for(int i= Dummy.Length;i<peDamageFont.ChildImage.Length;i++){
						peDamageFont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			// Wraps after 9 to match the ten enemy damage objects.
			if( eDamageIndex == 9 ){
				eDamageIndex=0;
			}
			else{
				eDamageIndex++;
			}
			break;
		case 8:
		case 9:
		case 10:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			// Treasure popups restart at the local origin and rise 100 units. Position and tween
			// are set before the object is activated.
			TreasureFontList[TreasureFontIndex].transform.localPosition = Vector3.zero;
			TreasureFontList[TreasureFontIndex].GetComponent<TweenPosition>().from = Vector3.zero;
			TreasureFontList[TreasureFontIndex].GetComponent<TweenPosition>().to = new Vector3(0.0f,100.0f,0.0f);
			TreasureFontList[TreasureFontIndex].SetActive(true);
			GoodsFont pTreasureFont = TreasureFontList[TreasureFontIndex].GetComponent<GoodsFont>();
			// One extra slot is requested for the sign, the same as the goods layout.
			pTreasureFont.CheckLength(Dummy.Length+1);
			if( Type == 8 ){
				pTreasureFont.ChangeColor(new Color(1.0f,0.80784315f,0.0f));
			}
			else if( Type == 9 ){
				pTreasureFont.ChangeColor(new Color(0.688f,0.80784315f,0.6627451f));
			}
			else if( Type == 10 ){
				pTreasureFont.ChangeColor(new Color(0.7882353f,0.40392157f,0.16862746f));
			}
			if( Sign == 0 ){
				pTreasureFont.ChildImage[0].spriteName = "+";
			}
			else{
				pTreasureFont.ChildImage[0].spriteName = "-";
			}
			bLeft = false;
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					pTreasureFont.ChildImage[i+1].spriteName = "Dot";
				}
				else{
					pTreasureFont.ChildImage[i+1].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			if( bLeft ){
				for(int i=0;i<Dummy.Length;i++){
					if( pTreasureFont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pTreasureFont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pTreasureFont.ChildImage.Length ){
					for(int i= Dummy.Length;i<pTreasureFont.ChildImage.Length;i++){
						pTreasureFont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			else{
				// Uses the same sign-plus-text layout as the goods cases: 15 apart from x=0.
				for(int i=0;i<Dummy.Length + 1;i++){
					if( pTreasureFont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pTreasureFont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pTreasureFont.ChildImage.Length ){
					for(int i= Dummy.Length + 1;i<pTreasureFont.ChildImage.Length;i++){
						pTreasureFont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			
			// Wraps after 4 to match the five treasure objects.
			if( TreasureFontIndex == 4 ){
				TreasureFontIndex=0;
			}
			else{
				TreasureFontIndex++;
			}
			break;
		case 11:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			MirrorDamageFontList[MirrorDamageIndex].SetActive(true);
			
			DamageFont pMirrorFont = MirrorDamageFontList[MirrorDamageIndex].GetComponent<DamageFont>();
			pMirrorFont.CheckLength(Dummy.Length);
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					pMirrorFont.ChildImage[i].spriteName = "Dot";
				}
				else{
					pMirrorFont.ChildImage[i].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			
			// Random.Range(100,100) with int arguments returns 100. Mirror popups therefore always
			// start at x=100 and rise from y=20 to y=180.
			RX = Random.Range(100,100);
			MirrorDamageFontList[MirrorDamageIndex].transform.localPosition = new Vector3(RX,20f,0.0f);
			MirrorDamageFontList[MirrorDamageIndex].GetComponent<TweenPosition>().from = new Vector3(RX,20f,0.0f);
			MirrorDamageFontList[MirrorDamageIndex].GetComponent<TweenPosition>().to = new Vector3(RX,180f,0.0f);
			
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			for(int i=0;i<Dummy.Length;i++){
				if( pMirrorFont.ChildImage[i].spriteName == "Dot" ){
					minus = 5;
				}
				// Centred the same way as critical popups, but only the text's slots are
				// positioned.
				pMirrorFont.ChildImage[i].transform.localPosition = new Vector3(26.0f*i - 13 * (Dummy.Length-1) - (minus*temp),0.0f,0.0f);
				if( minus == 5 && temp == 1 ){
					temp++;
				}
			}
			if( Dummy.Length < pMirrorFont.ChildImage.Length ){
				for(int i= Dummy.Length;i<pMirrorFont.ChildImage.Length;i++){
					pMirrorFont.ChildImage[i].gameObject.SetActive(false);
				}
			}
			// Wraps after 9 to match the ten mirror objects.
			if( MirrorDamageIndex == 9 ){
				MirrorDamageIndex=0;
			}
			else{
				MirrorDamageIndex++;
			}
			break;
		case 13:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			// Type 13 takes the next object from the goods ring, starts at GoodsPos[4] and uses
			// its own grey tint.
			pfont = GoodsFontList[GoodsIndex].GetComponent<GoodsFont>();
			pfont.ChangeDeapth(20);
			pfont.CheckLength(Dummy.Length+1);
			GoodsFontList[GoodsIndex].transform.localPosition = GoodsPos[4].transform.localPosition;
			GoodsFontList[GoodsIndex].GetComponent<TweenPosition>().from
				= GoodsPos[4].transform.localPosition;
			GoodsFontList[GoodsIndex].GetComponent<TweenPosition>().to = new Vector3(GoodsPos[4].transform.localPosition.x,
			                                                                         GoodsPos[4].transform.localPosition.y+50.0f,
			                                                                         GoodsPos[4].transform.localPosition.z);
			
			pfont.ChangeColor(new Color(0.78431374f,0.7058824f,0.70980394f));
			
			GoodsFontList[GoodsIndex].SetActive(true);
			if( Sign == 0 ){
				pfont.ChildImage[0].spriteName = "+";
			}
			else{
				pfont.ChildImage[0].spriteName = "-";
			}
			bLeft = false;
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					pfont.ChildImage[i+1].spriteName = "Dot";
				}
				else{
					pfont.ChildImage[i+1].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			if( bLeft ){
				for(int i=0;i<Dummy.Length;i++){
					if( pfont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pfont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pfont.ChildImage.Length ){
					for(int i= Dummy.Length;i<pfont.ChildImage.Length;i++){
						pfont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			else{
				for(int i=0;i<Dummy.Length + 1;i++){
					if( pfont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pfont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pfont.ChildImage.Length ){
					for(int i= Dummy.Length + 1;i<pfont.ChildImage.Length;i++){
						pfont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			// GoodsIndex is shared with Types 3 to 6, so the ring advances for either kind of
			// popup.
			if( GoodsIndex == 9 ){
				GoodsIndex=0;
			}
			else{
				GoodsIndex++;
			}
			break;
		case 14:
			if( bConvert ){
				Dummy = GameManager.ChangeMoney(Value);
			}
			else{
				Dummy = Value;
			}
			// Pet effect popups restart at the origin, rise 100 units and use the same gold tint
			// as Type 3.
			PetFxFontList[PetFxFontIndex].transform.localPosition = Vector3.zero;
			PetFxFontList[PetFxFontIndex].GetComponent<TweenPosition>().from = Vector3.zero;
			PetFxFontList[PetFxFontIndex].GetComponent<TweenPosition>().to = new Vector3(0.0f,100.0f,0.0f);
			PetFxFontList[PetFxFontIndex].SetActive(true);
			GoodsFont pPetFxFont = PetFxFontList[PetFxFontIndex].GetComponent<GoodsFont>();
			pPetFxFont.CheckLength(Dummy.Length+1);
			
			pPetFxFont.ChangeColor(new Color(1.0f,0.80784315f,0.0f));
			if( Sign == 0 ){
				pPetFxFont.ChildImage[0].spriteName = "+";
			}
			else{
				pPetFxFont.ChildImage[0].spriteName = "-";
			}
			bLeft = false;
			for(int i=0;i<Dummy.Length;i++){
				int Num = System.Convert.ToInt32(Dummy.ToCharArray()[i]);
				if( Num == 46 ){
					pPetFxFont.ChildImage[i+1].spriteName = "Dot";
				}
				else{
					pPetFxFont.ChildImage[i+1].spriteName = System.Convert.ToChar(Num).ToString();
				}
			}
			
			minus = 0;//46은 점 이라서 색깔 체인지 가 안되어있다.. 그래서 이런식으로 해야한다.
			temp = 1;
			if( bLeft ){
				for(int i=0;i<Dummy.Length;i++){
					if( pPetFxFont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pPetFxFont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pPetFxFont.ChildImage.Length ){
					for(int i= Dummy.Length;i<pPetFxFont.ChildImage.Length;i++){
						pPetFxFont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			else{
				for(int i=0;i<Dummy.Length + 1;i++){
					if( pPetFxFont.ChildImage[i].spriteName == "Dot" ){
						minus = 5;
					}
					pPetFxFont.ChildImage[i].transform.localPosition = new Vector3(15.0f*i -(minus*temp),0.0f,0.0f);
					if( minus == 5 && temp == 1 ){
						temp++;
					}
				}
				if( Dummy.Length < pPetFxFont.ChildImage.Length ){
					for(int i= Dummy.Length + 1;i<pPetFxFont.ChildImage.Length;i++){
						pPetFxFont.ChildImage[i].gameObject.SetActive(false);
					}
				}
			}
			
			// Wraps after 4 to match the five pet effect objects.
			if( PetFxFontIndex == 4 ){
				PetFxFontIndex=0;
			}
			else{
				PetFxFontIndex++;
			}
			break;
		}
	}
}
