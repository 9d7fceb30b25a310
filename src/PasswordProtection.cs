/*
 * Six button handlers build a digit string, and the label echoes the digits entered. Once the
 * string equals the stored check string, it shows a loading message and loads the next scene by
 * build index if that scene can be streamed.
 */
using UnityEngine;

public class PasswordProtection : MonoBehaviour
{
    /// <summary>
    /// Starts null; in C#, appending a digit to null yields just that digit.
    /// </summary>
    private string numEntered;
    [SerializeField] private UILabel label;
    private string check = "<PASSWORD>";

    public void Click1()
    {
        numEntered += "1";
    }

    public void Click2()
    {
        numEntered += "2";
    }

    public void Click3()
    {
        numEntered += "3";
    }

    public void Click4()
    {
        numEntered += "4";
    }

    public void Click5()
    {
        numEntered += "5";
    }

    public void Click6()
    {
        numEntered += "6";
    }

    public void Reset()
    {
        numEntered = string.Empty;
    }

    void Update()
    {
        if (check == numEntered)
        {
            label.text = "Loading...";
            if (Application.CanStreamedLevelBeLoaded(Application.loadedLevel + 1))
            {
                Application.LoadLevel(Application.loadedLevel + 1);
            }
        }
        else
        {
            label.text = numEntered;
        }
    }
}
