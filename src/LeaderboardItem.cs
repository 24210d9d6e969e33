/*
 * Fills one row of a leaderboard list. UpdateContent takes a row index, fetches that result from
 * the owning LeaderboardPanel and writes only the labels and icons that are assigned. The panel
 * also decides whether the row holds the highest score and supplies the change from the previous
 * result, which sets the delta text, colour and sprite. A row whose result is null keeps its
 * previous content.
 */
using System;
using System.Globalization;
using Framework.Localization;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : ListItem
{
    [SerializeField] private LeaderboardPanel _panel        = null;
    [SerializeField] private GameObject       _highScoreIcon  = null;
    [SerializeField] private Text             _dateLabel      = null;
    [SerializeField] private Text             _scoreLabel     = null;
    /// <summary>
    /// When true, the group name goes before the lesson title as a coloured, larger first line
    /// using Unity rich-text tags.
    /// </summary>
    [SerializeField] private bool             _addGroup       = false;
    [SerializeField] private Color            _groupLabelColor;
    [SerializeField] private Text             _lessonTitleLabel = null;
    [SerializeField] private Text             _deltaLabel     = null;
    [SerializeField] private Image            _deltaImage     = null;

    [SerializeField] private Sprite _decreaseSprite;
    [SerializeField] private Sprite _increaseSprite;
    [SerializeField] private Sprite _theSameShitSprite;
    
    private CultureInfo culture; 
    
    [SerializeField] private Color _decreaseColor = Color.white;
    [SerializeField] private Color _increaseColor = Color.white;
    [SerializeField] private Color _theSameShitColor = Color.white;


    protected override void Awake()
    {
        culture = CultureInfo.CurrentCulture;
    }

    public override void UpdateContent(int index)
    {
        LeaderboardResult resultador = _panel.GetResultAt(index);
        if (resultador == null)
            return;

        if (_highScoreIcon != null)
        {
            // The icon is shown only when the panel reports these points as the highest score, and
            // hidden otherwise, so reused rows do not keep a stale icon.
            _highScoreIcon.SetActive(_panel.IsHighestScore(resultador.points));
        }

        if (_dateLabel != null)
        {
            DateTime date         = resultador.date.ToDateTime();
            culture               = new CultureInfo("Es-Es");
            // Formats with the Es-Es culture: the weekday name and two-digit day on the first
            // line, the full month name and four-digit year on the second.
            string   stringToShow = date.ToString("dddd dd\nMMMM yyyy", culture);
            _dateLabel.text = stringToShow;
        }

        if (_scoreLabel != null)
        {
            _scoreLabel.text = resultador.points.ToString();
        }

        // Unity's bool conversion on Object treats an unassigned or destroyed label as false.
        if (_lessonTitleLabel)
        {
            string label = string.Empty;
            // The colour is converted to a hex string without alpha, then written into a color
            // tag.
            string color = ColorUtility.ToHtmlStringRGB(_groupLabelColor);
            if (_addGroup)
            {
                label = $"<color=#{color}><size=45>{resultador.group}</size></color>\n";
            }
            label += resultador.lesson;
            _lessonTitleLabel.text = label;
        }

        if (_deltaLabel != null)
        {
            float  delta          = 0;
            string stringToAssign = string.Empty;
            if (_panel.TryGetDelta(index, out delta))
            {
                // Rounds to one decimal: 12.345 becomes 123.45, rounds to 123, and gives 12.3.
                delta = Mathf.Round(delta * 10f) / 10f;
                stringToAssign = delta +"%";
                // A negative delta selects the decrease colour, a positive one the increase
                // colour, and exactly zero after rounding selects _theSameShitColor. The sprite
                // below uses the same split.
                _deltaLabel.color = delta < 0 ? _decreaseColor : (delta > 0 ? _increaseColor : _theSameShitColor);

                if (_deltaImage != null)
                {
                    _deltaImage.sprite = delta < 0 ? _decreaseSprite : (delta > 0 ? _increaseSprite : _theSameShitSprite);
                    _deltaImage.gameObject.SetActive(true);
                }
            }
            else
            {
                // Without a delta the image is hidden and the label ends up with empty text.
                if (_deltaImage != null)
                {
                    _deltaImage.gameObject.SetActive(false);
                }
            }

            _deltaLabel.text = stringToAssign;
        }
    }
}
