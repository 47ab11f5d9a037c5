/*
 * Holds static minimum and maximum reward amounts for jewels and gifticons.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADREWARD
{
    public static int JEWEL_MIN = 70;
    public static int JEWEL_MAX = 80;
    public static int GIFTICON_MIN = 10;
    public static int GIFTICON_MAX = 15;
}
