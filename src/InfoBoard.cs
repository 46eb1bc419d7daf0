/*
 * Drives two message areas. board1 shows the speed and wrong-way messages in the slots they fill,
 * and board2 shows a queue of recent event messages, newest first. AddInfo pushes onto the queue,
 * and while any entry exists, RemoveLast clears the oldest one every three seconds.
 */
using UnityEngine;
using TMPro;

public class InfoBoard : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI[] board1, board2;
    public string speedInfo, wrongWayInfo;
    string[] informations;

    bool rmLastInvoked = false;

    void Start()
    {
        informations = new string[board2.Length];
    }

    void Update()
    {
        // The flag keeps only one RemoveLast pending. RemoveLast clears the flag, so the next
        // frame can schedule another.
        if(!rmLastInvoked)
        {
            for (int i = informations.Length - 1; i >= 0; i--)
            {
                if (informations[i] != null)
                {
                    Invoke("RemoveLast", 3f);
                    rmLastInvoked = true;
                    break;
                }
            }
        }
        

        int j = 0;
        board1[0].text = ""; board1[1].text = "";
        if (speedInfo != null)
        {
            board1[j].text = speedInfo;
            j++;
        }
        // If speedInfo is null, j is still 0 and the wrong-way message takes the first slot.
        if (wrongWayInfo != null)
        {
            board1[j].text = wrongWayInfo;
        }

        for (j = 0; j < board2.Length; j++)
        {
            board2[j].text = informations[j] ?? "";
        }
    }

    public void AddInfo(string info)
    {
        // Shifts every entry one slot down and drops the last slot's entry: with three slots, a
        // fourth message pushes out the oldest.
        for (int i = informations.Length - 2; i >= 0; i--)
        {
            informations[i + 1] = informations[i];
        }
        informations[0] = info;
    }

    public void RemoveAll()
    {

        for (int i = informations.Length - 1; i >= 0; i--)
        {
            informations[i] = null;
        }
        speedInfo = null;
        wrongWayInfo = null;
    }

    void RemoveLast()
    {
        for (int i = informations.Length - 1; i >= 0; i--)
        {
            if (informations[i] != null)
            {
                informations[i] = null;
                rmLastInvoked = false;
                return;
            }
        }
        rmLastInvoked = false;
    }

}
