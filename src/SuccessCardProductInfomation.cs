/*
 * Fills the card info panel from a selected planning card with its title, description and power,
 * speed and technique prices; when no card is given, it clears the text, shows dashes for the
 * prices and turns on the no-selection label.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.SuccessCardGame;

public class SuccessCardProductInfomation : MonoBehaviour {
    /// <summary>
    /// Placeholder shown in each price field when no card is selected.
    /// </summary>
    private const string DefaultPriceSign = "-";
    [SerializeField]
    private Text _pointPower;
    [SerializeField]
    private Text _pointSpeed;
    [SerializeField]
    private Text _pointTechique;
    [SerializeField]
    private Text _cardName;
    [SerializeField]
    private Text _cardDiscription;
    [SerializeField]
    private GameObject _noSelectText;
	
    public void UpdateCardInfo(SuccessPlanningCard model)
    {
        _noSelectText.SetActive(model == null);
        if(model == null)
		{
            ResetCardPrice();
            _cardName.text = string.Empty;
            _cardDiscription.text = string.Empty;
            return;
        }

        SetCardPrice(model.GetPrice());
        _cardName.text = model.title;
        _cardDiscription.text = model.description;
    }

    public void SetCardPrice(SuccessCardScore score)
    {
        _pointPower.text = score.Power.ToString();
        _pointSpeed.text = score.Speed.ToString();
        _pointTechique.text = score.Technique.ToString();
    }

	public void ResetCardPrice()
	{
        _pointPower.text = DefaultPriceSign;
        _pointSpeed.text = DefaultPriceSign;
        _pointTechique.text = DefaultPriceSign;
    }
}
