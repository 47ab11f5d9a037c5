/*
 * Lists the purchase, equip, grade-lock and hero-lock states of a costume.
 */
using UnityEngine;

public enum CostumeState
{
	NeedBuy   = 0,
	NeedEquip = 1,
	Equip     = 2,
	NeedGrade = 3,
	NeedHero = 4
};
