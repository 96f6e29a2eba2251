/*
 * Fills in and slides in the shared menu for a selected weapon. ParameterFireCracker writes the
 * name, sell, upgrade and hell-fire texts and colours each option as choosable or normal. It also
 * highlights the active targeting mode and then shows the menu. Showing and hiding run as
 * coroutines on the same menu object, and starting one stops the one already running. The first
 * instance to start is stored in instan.
 */
using UnityEngine;
using System.Collections;

public class MenuButtonParameter : MonoBehaviour
{
    public static MenuButtonParameter instan;

    [SerializeField]
    private Transform posMenuButtonAppear;
    [SerializeField]
    private Transform posMenuButtonEnable;

    [SerializeField]
    private float speedMoveMenuButton;

    [SerializeField]
    private GameObject menuButton;

    [SerializeField]
    private TextMesh textName;
    [SerializeField]
    private TextMesh textPriseSell;
    [SerializeField]
    public TextMesh textUpgrade;
    [SerializeField]
    public TextMesh textHellFire;
    [SerializeField]
    public TextMesh textTargetNearest;
    [SerializeField]
    public TextMesh textTargetStrongest;
    [SerializeField]
    public TextMesh textTargetWeak;

    [SerializeField]
    private Color colorTextChose;
    [SerializeField]
    private Color colorText;

    public Camera cameraButton;
    public Camera cameraZoomMove;
    Coroutine moveMenu;
    void Start()
    {
        if (instan == null)
        {
            instan = this;
        }
        textTargetNearest.text = "Nearest Target";
        textTargetStrongest.text = "Strongest Target";
        textTargetWeak.text = "Weakest Target";
    }
    /// <summary>
    /// Upgrade is highlighted only when level is below 4, money covers mUpgrate and neither
    /// isUpgrate nor isHellFire is set; every other case paints it normal.
    /// </summary>
    public void ParameterFireCracker(string nFireCracker, string nTarget, int pSell, int mUpgrate, bool isUpgrate, int pHellFire, bool isHellFire, int level)
    {
        textName.text = nFireCracker;
        textPriseSell.text = "Sell " + pSell + "$";
        textUpgrade.text = "Up Level " + mUpgrate + "$";
        textHellFire.text = "Hell Fire " + pHellFire + "%";
        if(level >= 4)
        {
            PateColorTextNormal(textUpgrade);
        }
        else if (GameController.instan.GetMoney() < mUpgrate)
        {
            PateColorTextNormal(textUpgrade);
        }
        else if (!isUpgrate)
        {
            if(isHellFire)
            {
                PateColorTextNormal(textUpgrade);
            }
            else
            {
                PateColorTextCanChose(textUpgrade);
            }
        }
        else
        {
            PateColorTextNormal(textUpgrade);
        }

        // pHellFire is an int, so this holds for 100 or more.
        if (pHellFire > 99.9f && !isHellFire)
        {
            PateColorTextCanChose(textHellFire);
        }
        else
        {
            PateColorTextNormal(textHellFire);
        }
        ResetColorTextTarget();
        // An unknown target name leaves all three options in the normal colour.
        switch (nTarget)
        {
            case "TargetNearest":
                PateColorTextCanChose(textTargetNearest);
                break;
            case "TargetWeak":
                PateColorTextCanChose(textTargetWeak);
                break;
            case "TargetStrong":
                PateColorTextCanChose(textTargetStrongest);
                break;
            default:
                break;
        }
        OnOffMenuButton(1);
    }
    public void ResetColorTextTarget()
    {
        PateColorTextNormal(textTargetNearest);
        PateColorTextNormal(textTargetWeak);
        PateColorTextNormal(textTargetStrongest);
    }
    public void PateColorTextCanChose(TextMesh text)
    {
        text.color = new Color(colorTextChose.r, colorTextChose.g, colorTextChose.b, colorTextChose.a);
    }
    public void PateColorTextNormal(TextMesh text)
    {
        text.color = new Color(colorText.r, colorText.g, colorText.b , colorText.a);
    }

    public void OnOffMenuButton(int on)
    {
        // At game end every request hides the menu; otherwise any value other than 1 hides it too.
        if(GameController.isEndGame)
        {
            OffMenuButton();
            return;
        }
        if (on == 1)
        {
            OnMenuButton();
        }
        else
        {
            OffMenuButton();
        }
    }
    void OnMenuButton()
    {
        // Stopping the previous move keeps the show and hide coroutines from fighting over the
        // position.
        if (moveMenu != null)
        {
            StopCoroutine(moveMenu);
        }
        moveMenu = StartCoroutine(MenuButtonMoveToPos(posMenuButtonAppear));
    }
    void OffMenuButton()
    {
        if(moveMenu != null)
        {
            StopCoroutine(moveMenu);
        }
        moveMenu = StartCoroutine(MenuButtonMoveEnable(posMenuButtonEnable));
    }

    IEnumerator MenuButtonMoveToPos(Transform posTarget)
    {
        while (menuButton.transform.position != posTarget.position)
        {
            // Covers speedMoveMenuButton / 100 of the remaining gap each frame, so with 20 each
            // frame moves 20% of what is left; the loop ends because Vector3 == counts nearly
            // equal positions as equal.
            Vector3 positionMediate = Vector3.Lerp(menuButton.transform.position, posTarget.position, speedMoveMenuButton / 100);
            menuButton.transform.position = positionMediate;    
            yield return null;
        }
    }
    IEnumerator MenuButtonMoveEnable(Transform posTarget)
    {
        while (menuButton.transform.position != posTarget.position)
        {
            // Moves a fixed speedMoveMenuButton / 100 units per frame, for example 0.2 with a
            // value of 20, so hiding runs at a constant speed.
            Vector3 positionMediate = Vector3.MoveTowards(menuButton.transform.position, posTarget.position, speedMoveMenuButton / 100);
            menuButton.transform.position = positionMediate;
            yield return null;
        }
    }
}
