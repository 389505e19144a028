using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Drains an image fill from 1 to 0 over FinishTime seconds.
/// </summary>
public class clock : MonoBehaviour
{
    private float ElapsedTime;
    public float FinishTime = 0.25f;

    public Image img;
    public float t;
    // Start is called before the first frame update
    void Start()
    {
        img = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        ElapsedTime += Time.deltaTime;
        // With FinishTime 0.25, after 0.1 s the fill is 0.6 and it reaches 0 at 0.25 s; it never
        // refills because ElapsedTime never resets.
        t = Mathf.MoveTowards(1, 0, ElapsedTime / FinishTime); 
        img.fillAmount = t;
    }
}
