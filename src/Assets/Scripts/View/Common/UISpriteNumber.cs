/*
 * Shows an integer as a row of copies of a template Image, one copy per digit, each with that
 * digit's sprite. Copies are created on demand and never destroyed, and surplus copies are hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class UISpriteNumber : MonoBehaviour
{
    public List<Sprite> DigitSprites;
    public Image Template;

    private List<Image> _images = new List<Image>();
    private int _number;

    public int Number
    {
        get { return _number; }
        set
        {
            _number = value;
            RefreshNumber();
        }
    }

    void Awake()
    {
        Template.gameObject.SetActive(false);
        // Three hidden copies are made up front; RefreshNumber adds more when a number has more
        // digits.
        while (_images.Count < 3)
            CreateImage();
    }

    private void RefreshNumber()
    {
        var digits = _number.GetDigits();

        //создадим недостающие картинки
        for (int i = _images.Count; i < digits.Count; i++)
        {
            CreateImage();
        }

        for (var i = 0; i < _images.Count; i++)
        {
            var isDigitExists = i < digits.Count;
            _images[i].gameObject.SetActive(isDigitExists);
            if (!isDigitExists)
                continue;

            // Each digit value indexes DigitSprites directly, so the list needs a sprite for every
            // digit value, in digit order.
            _images[i].sprite = DigitSprites[digits[i]];
            _images[i].SetNativeSize();
        }
    }

    private void CreateImage()
    {
        // Each copy becomes the last child of the template's parent, so creation order is also
        // sibling order.
        var image = Instantiate(Template, Template.transform.parent);
        _images.Add(image);
        image.gameObject.SetActive(false);
    }
}
