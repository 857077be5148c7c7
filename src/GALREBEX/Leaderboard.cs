/*
 * Serializable record for one leaderboard, with its setting defaulting to Top50.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

[Serializable]
public class Leaderboard {
    public string type;
    public string title;
    public string info;
    public string defaultSetting = "Top50";
}
