/*
 * Window subclass that adds no behaviour to UIBaseWindow.
 */
using UnityEngine;

public class Match3PopupsRootWindow : UIBaseWindow
{
    public Match3PopupsRootWindow()
    {
    }
}
