/*
 * Holds inspector references for a game information panel. These cover the background, scene name
 * and difficulty, three stars with goal labels, and reward and challenge labels with icons. They
 * also cover lock and boss images, car and driver restriction displays with buy buttons, a star
 * restriction, and requirement and fuel consumption labels. The class does no work of its own, and
 * Start is empty.
 */
using UnityEngine;
using LorleMex;

public class GameInfo : MonoBehaviour
{
    public UITextureDynamic background;
    public UILabel sceneName;
    public UILabel difficulty;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public UILabel rewards_xpLabel;
    public UITextureDynamic rewards_xpIcon;
    public UILabel rewards_moneyLabel;
    public UITextureDynamic rewards_moneyIcon;
    public UILabel rewards_goldLabel;
    public UITextureDynamic rewards_goldIcon;
    public UILabel rewards_trophyLabel;
    public UITextureDynamic rewards_trophyIcon;
    public UILabel challenges_timeLabel;
    public UITextureDynamic challenges_timeIcon;
    public UILabel challenges_coneLabel;
    public UITextureDynamic challenges_coneIcon;
    public UILabel challenges_teamLabel;
    public UILabel challenges_carLabel;
    public UITextureDynamic locked;
    public UITextureDynamic bossImage;

    public UILabel star1_goal_label;
    public UILabel star2_goal_label;
    public UILabel star3_goal_label;

    public Transform center;
    public GameObject carRestriction;
    public GameObject driverRestriction;
    public UITextureDynamic carRestrictionImage;
    public UILabel carRestrictionName;
    
    public UITextureDynamic driverRestrictionImage;
    public UILabel driverRestrictionName;

    public UILabel logicLabel;

    public Action CarBuyButton;
    public Action DriverBuyButton;

    public GameObject StarRestriction;
    public UILabel StarRestrictionLabel;
    public UILabel requirmentLabel;
    public UILabel fuelConsumptionLabel;

    void Start()
    {


    }

}
