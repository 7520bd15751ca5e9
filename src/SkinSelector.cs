/*
 * Runs the skin picker and the title preview over two parallel arrays, skin and pikeColors, both
 * indexed by currentIndex. By the code's ranges, indices 0 to 12 are colour skins, 13 to 19 are
 * hero skins, and 20 to 23 are single special skins. The tab buttons move the selector image and
 * show the matching arrow group. Each group remembers its last pick, so switching tabs restores
 * it. GetSelectedSkin and GetRandomSkin pair a sprite with the colour at the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinSelector : MonoBehaviour
{
    [Header("Show on Title")]
    public Image bodyImage;
    public Image pikeImage;
    public Image handleImage;

    [Header("Color select")]
    public Image colorBodyImage;
    public Image colorPikeImage;
    public Image colorHandleImage;
    public GameObject colorButtonGroup;

    [Header("Marvel's heroes")]
    public Image marvelBodyImage;
    public Image marvelPikeImage;
    public Image marvelHandleImage;
    public GameObject marvelButtonGroup;
    public Image selector;

    /// <summary>
    /// Read at the same index as pikeColors, so both arrays must cover every index that is used.
    /// </summary>
    public Sprite[] skin;
    public Color[] pikeColors;
    public int currentIndex;

    public Vector3 offset = new Vector3(330f, 0f);
    private Vector3 originPlace;

    /// <summary>
    /// The last index picked in each group, restored when its tab is pressed again.
    /// </summary>
    private int colorSelected;
    private int marvelSelected;

    public void Awake()
    {
        originPlace = selector.rectTransform.anchoredPosition;
    }

    public Skin GetRandomSkin()
    {
        // The index is drawn from skin.Length but also reads pikeColors, so pikeColors must be at
        // least as long.
        var rd = Random.Range(0, skin.Length);
        return new Skin(skin[rd], pikeColors[rd]);
    }

    public Color GetRandomColor()
    {
        var rd = Random.Range(0, pikeColors.Length);
        return pikeColors[rd];
    }

    public void ButtonColorLeft()
    {
        // Moving left from 5 gives 4; from 1 or 0, the else branch sets 0, so the result never
        // goes below 0.
        if (currentIndex > 1)//This is color block , color from [0 to 12]
        {
            currentIndex--;
            colorSelected = currentIndex;
        }
        else
        {
            currentIndex = 0;
            colorSelected = currentIndex;
        }
        SetColorView(currentIndex);
    }

    public void ButtonColorRight()
    {
        // Moving right from 11 gives 12, and from 12 it stays at 12.
        if (currentIndex < 12)//This color from [0 to 12]
        {
            currentIndex++;
            colorSelected = currentIndex;
        }
        else
        {
            currentIndex = 12;
            colorSelected = currentIndex;
        }
        SetColorView(currentIndex);
    }

    public void ButtonMarvelLeft()
    {
        // From 14 to 19 this steps down by one; at 13 or below, including a colour index, it goes
        // to 13.
        if (currentIndex > 13)//Marvel from 13 to 19
        {
            currentIndex--;
            marvelSelected = currentIndex;
        }
        else
        {
            currentIndex = 13;
            marvelSelected = currentIndex;
        }
        SetMarvelView(currentIndex);
    }

    public void ButtonMarvelRight()
    {
        // From 13 to 18 this steps up by one. From a colour index such as 5 it jumps to 14, and
        // from 19 or above it is set to 19.
        if (currentIndex < 19 && currentIndex > 12)//Marvel range 13 - 19
        {
            currentIndex++;
            marvelSelected = currentIndex;
        }
        else
        {
            if (currentIndex < 13)
            {
                currentIndex = marvelSelected = 14;
            }
            else
            {
                currentIndex = marvelSelected = 19;
            }
            marvelSelected = currentIndex;
        }
        SetMarvelView(currentIndex);
    }

    public void ButtonColor()
    {
        currentIndex = colorSelected;
        // Multiplying the offset by zero puts the selector back at the first tab's starting
        // position.
        selector.rectTransform.anchoredPosition = originPlace + offset * 0f;
        ActiveColorButton();
    }

    public void ButtonMarvel()
    {
        // Hero indices start at 13, so 0 here means no hero has been picked yet, and 13 is used by
        // default.
        if (marvelSelected == 0)
        {
            currentIndex = marvelSelected = 13;
        }
        
        currentIndex = marvelSelected;
        selector.rectTransform.anchoredPosition = originPlace + offset * 1f;
        ActiveMarvelButton();
    }

    public void ButtonSupreme()
    {
        currentIndex = 20;
        // Each special skin has a fixed selector position; these match the formula used in
        // SetView.
        selector.rectTransform.anchoredPosition = new Vector3(830f, 70f);
        DeactiveAllButton();
    }

    public void ButtonGalaxyGuy()
    {
        currentIndex = 21;
        selector.rectTransform.anchoredPosition = new Vector3(1220f, 70f);
        DeactiveAllButton();
    }

    public void ButtonDogeGuy()
    {
        currentIndex = 22;
        selector.rectTransform.anchoredPosition = new Vector3(1610f, 70f);
        DeactiveAllButton();
    }

    public void ButtonRainbowCat()
    {
        currentIndex = 23;
        selector.rectTransform.anchoredPosition = new Vector3(2000f, 70f);
        DeactiveAllButton();
    }

    private void DeactiveAllButton()
    {
        colorButtonGroup.SetActive(false);
        marvelButtonGroup.SetActive(false);
    }

    private void ActiveMarvelButton()
    {
        colorButtonGroup.SetActive(false);
        marvelButtonGroup.SetActive(true);
    }

    private void ActiveColorButton()
    {
        marvelButtonGroup.SetActive(false);
        colorButtonGroup.SetActive(true);
    }

    private void SetMarvelView(int i)
    {
        marvelBodyImage.sprite = skin[i];
        // The handle takes the pike colour, as in the title preview.
        marvelPikeImage.color = marvelHandleImage.color = pikeColors[i];
        marvelSelected = i;
    }

    private void SetSkinView(int i)
    {
    }

    private void SetColorView(int i)
    {
        colorBodyImage.sprite = skin[i];
        colorPikeImage.color = pikeColors[i];
        colorHandleImage.color = pikeColors[i];
        colorSelected = i;
    }

    /// <summary>
    /// Updates the title preview, then places the selector and arrow groups for whichever range i
    /// falls in.
    /// </summary>
    public void SetView(int i)
    {
        bodyImage.sprite = skin[i];
        pikeImage.color = handleImage.color = pikeColors[i];
        currentIndex = i;

        //Only set Color view
        if (currentIndex <= 12)
        {
            SetColorView(currentIndex);
            selector.rectTransform.anchoredPosition = originPlace;
            ActiveColorButton();
        }

        //Only set Marvel'hero view
        else if (currentIndex > 12 && currentIndex < 20)
        {
            SetMarvelView(currentIndex);
            selector.rectTransform.anchoredPosition = originPlace + offset;
            ActiveMarvelButton();
        }

        //Special set
        else
        {
            DeactiveAllButton();
            // The position comes from the index: 20 gives (2 × 390) + 50 = 830, and 23 gives 2000,
            // matching the special buttons.
            selector.rectTransform.anchoredPosition = new Vector3((currentIndex - 18) * 390f + 50f, 70f);
        }
    }

    public void SetCurrentSkin()
    {
        bodyImage.sprite = skin[currentIndex];
        pikeImage.color = handleImage.color = pikeColors[currentIndex];
    }

    public Skin GetSelectedSkin()
    {
        return new Skin(skin[currentIndex], pikeColors[currentIndex]);
    }

    /// <summary>
    /// A sprite paired with its pike colour, passed to SetAppearent.
    /// </summary>
    public struct Skin
    {
        public Sprite _skin;
        public Color _color;
        public Skin(Sprite sk, Color co)
        {
            _skin = sk;
            _color = co;
        }
    }
}
