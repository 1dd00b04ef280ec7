/*
 * A review prompt with a settable title and message and three optional callbacks, one per button.
 * Review, LaterReview and NoReview each invoke their action when it is set and do nothing
 * otherwise. The popup never closes itself, so any dismissal is up to the callbacks.
 */
using UnityEngine;
using Obnedor;

public class ReviewPopup : MonoBehaviour
{

    [SerializeField]
    private UILabel uiTitleLabel;

    [SerializeField]
    private UILabel uiMessageLabel;


    /// <summary>
    /// Write-only: the text lives only in the label.
    /// </summary>
    public string title
    {
        set
        {
            this.uiTitleLabel.text = value;
        }
    }

    public string message
    {
        set
        {
            this.uiMessageLabel.text = value;
        }
    }

    public System.Action reviewCallback { get; set; }
    public System.Action laterReviewCallback { get; set; }
    public System.Action noReviewCallback { get; set; }


    public void Review()
    {
        if (this.reviewCallback != null)
        {
            this.reviewCallback();
        }
    }

    public void LaterReview()
    {
        if (this.laterReviewCallback != null)
        {
            this.laterReviewCallback();
        }
    }

    public void NoReview()
    {
        if (this.noReviewCallback != null)
        {
            this.noReviewCallback();
        }
    }


	// Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
