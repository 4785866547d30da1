/*
 * Shows one drawn result on a card. ShowResult hides the card for an empty result, writes the draw
 * time, picks a jackpot badge from the multiplier string, then fills images or texts according to
 * gameType. Image results are looked up by the result's position in a per-game list from
 * Static_ResultList, so each sprite array must be ordered to match that list. For several games a
 * multiplier switches from resultImages to resultImages_Snd at the same index. Start sets the
 * background and animator flag once.
 */
using Static;
using UnityEngine;
using UnityEngine.UI;


public class OldResultCard : MonoBehaviour
{
    [SerializeField]
    public Sprite[] resultImages; // List of Card images
    [SerializeField]
    public Sprite[] resultImages_Snd; // List of Card images. jackpot
    [SerializeField]
    public Image imgResult; //Card image object
    [SerializeField]
    public Image imgResult1; //Card image object 2  // For Crown and Anchor
    [SerializeField]
    public Image imgResult2; //Card image object 3  // For Crown and Anchor
    [SerializeField]
    public Text txtDrawTime; //Draw Time Text
    [SerializeField]
    public Text txtMultiply; // Jackpot text
    /// <summary>
    /// When true, Start sets the Animator's CurrentResult bool, which needs an Animator on the same
    /// object.
    /// </summary>
    [SerializeField]
    public bool CurrentResult; //Change animation
    [SerializeField]
    public Text ResultText;
    [SerializeField]
    public Text ResultTextHorse;
    /// <summary>
    /// Start enables or disables an Image on this object to match; if there is no Image it is
    /// ignored.
    /// </summary>
    [SerializeField]
    public bool ShowBackground; //Show background

    // Result info
    private string Result;
    private string DrawTime;
    private string Multiply;
    /// <summary>
    /// Selects the branch taken in ShowResult, so it must be set before ShowResult is called.
    /// </summary>
    public GameType gameType;
    [SerializeField]
    private Image jackpotImage;
    /// <summary>
    /// Index 0 is the badge for the no-multiplier cases, and indexes 1 to 9 match "2X" through
    /// "10X", so ten entries are needed once those values arrive.
    /// </summary>
    [SerializeField]
    public Sprite[] jackpotSprites;
    [SerializeField]
    public Text ResultText2;
    [SerializeField]
    public Text ResultText3;

    // Use this for initialization
    public void Start()
    {
        var img = gameObject.GetComponent<Image>();
        if (img != null)
            img.enabled = ShowBackground;

        if (CurrentResult)
        {
            gameObject.GetComponent<Animator>().SetBool("CurrentResult", true);
        }
    }

    // Show result
    public void ShowResult(string _Result, string _DrawTime, string _Multiply)
    {
        Result = _Result;
        DrawTime = _DrawTime;
        Multiply = _Multiply;

        // A null or empty result hides the whole card and returns early, leaving earlier texts and
        // sprites as they were.
        if (string.IsNullOrEmpty(Result))
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        txtDrawTime.text = DrawTime;
        // The no-multiplier case is "N", empty, "K", or jackpots turned off for the retailer. The
        // || short-circuits, so Retailer_Data.ShowJackpot is read only when Multiply is some other
        // value.
        if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || Multiply == "K" || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
        {
            // Even here the badge shows sprite 0 for Card_16 with "N", and for Spin_to_Win with
            // any of these values; Card_16 with "K" hides it.
            if( jackpotImage != null && ((Multiply == "N" && gameType == GameType.Card_16)|| gameType == GameType.Spin_to_Win))
            {
                jackpotImage.gameObject.SetActive(true);
                jackpotImage.sprite = jackpotSprites[0];
            }
            else if (jackpotImage != null)
            {
                jackpotImage.gameObject.SetActive(false);
            }        
        }
        else
        {
            if (jackpotImage != null)
            {
                jackpotImage.gameObject.SetActive(true);
            }
            // A multiplier "nX" from 2X to 10X picks jackpotSprites[n - 1], so "5X" shows index 4;
            // any other value hides the badge.
            switch (Multiply)
            {
                case "2X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[1];
                    }
                    break;
                case "3X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[2];
                    }
                    break;
                case "4X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[3];
                    }
                    break;
                case "5X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[4];
                    }
                    break;
                case "6X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[5];
                    }
                    break;
                case "7X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[6];
                    }
                    break;
                case "8X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[7];
                    }
                    break;
                case "9X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[8];
                    }
                    break;
                case "10X":
                    if (jackpotImage != null)
                    {
                        jackpotImage.sprite = jackpotSprites[9];
                    }
                    break;
                default:
                    if (jackpotImage != null)
                    {
                        jackpotImage.gameObject.SetActive(false);
                    }

                    break;
            }
        }
           
        // Game types without a case below get only the draw time and badge updates.
        switch (gameType)
        {
            case GameType.Spin_to_Win:
            case GameType.Spin2WinTwist:
                // With a multiplier, the same index is taken from resultImages_Snd instead of
                // resultImages; Joker, Card_16, Card52 and LC12 follow the same rule.
                var _index_SC = Static_ResultList.ResultList_SC.IndexOf(Result);
                if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || Multiply == "K" || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
                {
                    imgResult.sprite = resultImages[_index_SC];
                }
                else
                    imgResult.sprite = resultImages_Snd[_index_SC];
                break;

            case GameType.Andar_Bahar:
            case GameType.DoubleTwist:
                // Needs at least two characters: the first goes to ResultText, the second to
                // ResultText2 and the whole result to ResultText3, so "AB" gives "A", "B", "AB".
                // "K" is not part of this test, so it is shown as the multiplier text.
                ResultText.text = _Result[0].ToString();
                ResultText2.text = _Result[1].ToString();
                ResultText3.text = _Result;
                if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
                {
                    txtMultiply.text = "N";
                }
                else
                    txtMultiply.text = Multiply;
                break;

            case GameType.Triple_Chance:
            case GameType.TripleTwist:
                ResultText.text = _Result;
                // Needs at least two characters: ResultText shows all of it, ResultText2 the last
                // two and ResultText3 the last one, so "123" gives "123", "23", "3". Without a
                // multiplier the text is empty here rather than "N".
                ResultText2.text = _Result.Substring(_Result.Length - 2);
                ResultText3.text = _Result.Substring(_Result.Length - 1);
                if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
                {
                    txtMultiply.text = "";
                }
                else
                    txtMultiply.text = Multiply;
                break;
            case GameType.Amerikan_Roulette:
            case GameType.European_Roulette:
                ResultText.text = _Result;
                ResultText.color = Static_Function.RouletteColorByResult(_Result);
                break;
            case GameType.Mini_Roulette:
                ResultText.text = _Result;
                // Colour comes from the same Static_Function helper as the other roulettes, with
                // true passed for the mini wheel.
                ResultText.color = Static_Function.RouletteColorByResult(_Result,true);
                break;
            case GameType.Card_Joker:
                var _index_Joke = Static_ResultList.ResultList_12.IndexOf(Result);
                if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || Multiply == "K" || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
                {
                    imgResult.sprite = resultImages[_index_Joke];
                }
                else
                    imgResult.sprite = resultImages_Snd[_index_Joke];
                break;

            case GameType.Card_16:
            case GameType.Card16Twist:
                var _index_16C = Static_ResultList.ResultList_16.IndexOf(Result);
                if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || Multiply == "K" || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
                {
                    imgResult.sprite = resultImages[_index_16C];
                }
                else
                    imgResult.sprite = resultImages_Snd[_index_16C];
                break;


            case GameType.Card_24:
                var _index_24C = Static_ResultList.ResultList_24.IndexOf(Result);
                imgResult.sprite = resultImages[_index_24C];
                break;

            case GameType.Card_20:
                var _index_20C = Static_ResultList.ResultList_20.IndexOf(Result);
                imgResult.sprite = resultImages[_index_20C];
                break;

            case GameType.Card_12Twist:
                var _index_12C = Static_ResultList.ResultList_12Twist.IndexOf(Result);
                imgResult.sprite = resultImages[_index_12C];
                break;

            case GameType.Card52:
                var _index_52C = Static_ResultList.ResultList_52.IndexOf(Result);
                if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || Multiply == "K" || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
                {
                    imgResult.sprite = resultImages[_index_52C];
                }
                else
                    imgResult.sprite = resultImages_Snd[_index_52C];
                break;

            case GameType.LC10:
                var _index_LC10 = Static_ResultList.ResultList_LC10.IndexOf(Result);
                imgResult.sprite = resultImages[_index_LC10];
                // LC10 shows both the image and the raw result text; LC12 below also colours that
                // text.
                ResultText.text = _Result;
                break;
            case GameType.LC12:
                var _index_LC12 = Static_ResultList.ResultList_LC12.IndexOf(Result);
                if (Multiply == "N" || string.IsNullOrEmpty(Multiply) || Multiply == "K" || !Static_RuntimeVariable.Retailer_Data.ShowJackpot)
                {
                    imgResult.sprite = resultImages[_index_LC12];
                }
                else
                    imgResult.sprite = resultImages_Snd[_index_LC12];
                ResultText.text = _Result;
                ResultText.color = Static_Function.LC12ColorByResult(_Result);
                break;
            case GameType.Card120:
                ResultText.text = _Result;
                break;

            case GameType.LCHorse:
                var _index_LCHR = Static_ResultList.ResultList_LCHR.IndexOf(Result);
                imgResult.sprite = resultImages[_index_LCHR];
                ResultText.text = _Result;
                ResultTextHorse.text = Static_Function.GetHorseNameByResult(_Result);
                ResultText.color = Static_Function.LCHorseColorByResult(_Result);
                break;

            case GameType.CrownAnchor:
                // The result is split on '-' and the first three parts each map to an image index,
                // so it needs at least three parts; "a-b-c" fills imgResult, imgResult1 and
                // imgResult2.
                var _itemsSplit = _Result.Split('-');
                imgResult.sprite = resultImages[Static_Function.GetImageIndexByName_CrownAnchor(_itemsSplit[0])];
                imgResult1.sprite = resultImages[Static_Function.GetImageIndexByName_CrownAnchor(_itemsSplit[1])];
                imgResult2.sprite = resultImages[Static_Function.GetImageIndexByName_CrownAnchor(_itemsSplit[2])];
                break;

            case GameType.Rashi:
                var _index_Rashi = Static_ResultList.ResultList_Rashi.IndexOf(Result);
                imgResult.sprite = resultImages[_index_Rashi];
                ResultText.text = _Result;
                break;

            case GameType.LCAB:
                // LCAB and LCard index the same ResultList_LCAB_104 list.
                var _index_LCAB = Static_ResultList.ResultList_LCAB_104.IndexOf(Result);
                imgResult.sprite = resultImages[_index_LCAB];
                break;

            case GameType.LCard:
                var _index_LC = Static_ResultList.ResultList_LCAB_104.IndexOf(Result);
                imgResult.sprite = resultImages[_index_LC];
                break;

        }
    }
}
