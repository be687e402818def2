/*
 * Fills one notice row with the poster's name, the text and a shortened registration date from a
 * JSON entry.
 */
using UnityEngine;

public class GuildWarNoticeItem : MonoBehaviour {
  private UILabel contenLabel;
  private UILabel nameLabel;
  private UILabel dateLabel;

  public void init(Newtonsoft.Json.Linq.JToken result) {
    this.nameLabel.text = result.Value<string>("name");
    this.contenLabel.text = result.Value<string>("content");
    string str = result.Value<string>("regdate");
    // Removes the last two characters of regdate, so a 10-character value shows its first 8. A
    // value shorter than 2 characters makes Substring throw.
    this.dateLabel.text = str.Substring(0, str.Length - 2);
  }

  private void Awake() {
    this.contenLabel = this.transform.FindChild("LabelPanel/contenLabel").GetComponent<UILabel>();
    this.nameLabel = this.transform.FindChild("LabelPanel/nameLabel").GetComponent<UILabel>();
    this.dateLabel = this.transform.FindChild("LabelPanel/dateLabel").GetComponent<UILabel>();
  }
}
