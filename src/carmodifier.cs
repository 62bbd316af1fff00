/*
 * Steps through sets of wheel rim models, showing one index at a time across four parallel arrays,
 * one array for each wheel. NextRim and PerviousRim hide the four rims at the current index, move
 * the index by one, and show the four rims at the new index. Stepping stops at either end of the
 * range. The index starts at 0, and every array is read at the same index, so each one must be at
 * least as long as fl_rims.
 */
using UnityEngine;
using UnityEngine.UI;

public class carmodifier : MonoBehaviour
{
    private int id;

    public GameObject[] fl_rims;
    public GameObject[] fr_rims;
    public GameObject[] bl_rims;
    public GameObject[] br_rims;
    /// <summary>
    /// Shared position into all four arrays. It starts at 0, so the rims at index 0 are the ones
    /// shown at first.
    /// </summary>
    private int rim_index;

    public Button nextrim;
    public Button perviousrim;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void NextRim()
    {
        // With 3 rims, index 2 is the last one, so the check stops there and the index stays
        // within 0 to 2.
        if (rim_index >= fl_rims.Length - 1)
        {
            return;
        }

        fl_rims[rim_index].SetActive(false);
        fr_rims[rim_index].SetActive(false);
        bl_rims[rim_index].SetActive(false);
        br_rims[rim_index].SetActive(false);
        rim_index++;
        fl_rims[rim_index].SetActive(true);
        fr_rims[rim_index].SetActive(true);
        bl_rims[rim_index].SetActive(true);
        br_rims[rim_index].SetActive(true);


    }

    public void PerviousRim()
    {
        // Stops at 0, so the index never goes below the first rim.
        if (rim_index <= 0)
        {
            return;
        }

        fl_rims[rim_index].SetActive(false);
        fr_rims[rim_index].SetActive(false);
        bl_rims[rim_index].SetActive(false);
        br_rims[rim_index].SetActive(false);
        rim_index--;
        fl_rims[rim_index].SetActive(true);
        fr_rims[rim_index].SetActive(true);
        bl_rims[rim_index].SetActive(true);
        br_rims[rim_index].SetActive(true);
    }

    public void ChangeRims()
    {
       
    }
}
