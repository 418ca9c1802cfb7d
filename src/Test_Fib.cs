/*
 * The Calc context-menu action writes Utilities.Fib(Number) into Label.
 */
using UnityEngine;

public class Test_Fib : MonoBehaviour
{
    public UILabel Label;
    public int Number;

    [ContextMenu("Calc")]
    public void Calc()
    {
        Label.text = Utilities.Fib(Number).ToString();
    }
}
