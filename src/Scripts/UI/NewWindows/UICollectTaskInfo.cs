/*
 * One collect-task entry with an icon, optional task text and a counter that shows either a plain
 * count or count/need. After SetData(task, count) has run, RefreshData redraws the counter as a
 * plain count.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UICollectTaskInfo : MonoBehaviour
{
  public int Id;
  public int Need;
  public int Count;
  public Image Icon;
  public Image CompleteIcon;
  public TMP_Text TaskText;
  public TMP_Text Counter;
  public bool hideCounterIfComplete;

  public Sprite[] Sprites;

  private bool _onlyCount;

  public int ExtraMarginForOneDigit = 33;

  public void SetData(int count)
  {
    Count = count;
    Counter.text = count.ToString();
  }

  public void SetData(int count, int need)
  {
    Count = count;
    Need = need;
    // When count equals need, the complete icon is shown and the counter may be hidden; nothing in
    // this class undoes either change.
    if (Count != Need)
    {
      Counter.text = count + "/" + need;
    }
    else
    {
      Counter.text = count + "/" + need;
      if (CompleteIcon)
      {
        CompleteIcon.gameObject.SetActive(true);
      }
      if (hideCounterIfComplete)
      {
        Counter.gameObject.SetActive(false);
      }
    }
  }

  public void SetData(string task, int count)
  {
    Count = count;
    SetText(task);
    if (Counter) { Counter.text = count.ToString(); }
    _onlyCount = true;
  }

  private void SetText(string task)
  {
    if (TaskText == null)
    {
      return;
    }

    TaskText.text = task;

    // A one-character task such as "5" gets a right margin of ExtraMarginForOneDigit (33 by
    // default), and longer text gets none.
    TaskText.margin = task.Length == 1 ? new Vector4(0, 0, ExtraMarginForOneDigit, 0) : Vector4.zero;
  }

  public void SetData(string task, int count, int need)
  {
    Count = count;
    Need = need;
    SetText(task);
    if (Counter) { Counter.text = count + "/" + need; }
  }

  public void RefreshData()
  {
    if (_onlyCount)
    {
      SetData(Count);
    }
    else
    {

      SetData(Count, Need);
    }
  }

  public void SetIcon(int id)
  {
    // Ids at or past the sprite count are ignored, which leaves Id and the icon unchanged.
    if (Sprites.Length > id)
    {
      Id = id;
      Icon.sprite = Sprites[id];
    }
  }

  public Vector3 GetPos()
  {
    // Takes the first Image on this object or its children, falling back to this RectTransform,
    // and returns its centre in world space with z set to zero.
    var image = GetComponentInChildren<Image>();
    var rect = image != null ? image.GetComponent<RectTransform>() : gameObject.GetComponent<RectTransform>();
    var pos = rect.TransformPoint(rect.rect.center);
    pos.z = 0;
    return pos;
  }
}
