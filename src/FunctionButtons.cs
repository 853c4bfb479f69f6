/*
 * A Unity component for one item's button panel. Init stores the purpose and item index, fetches
 * the main camera's StandEditor when needed, shows the panel and sets whether its Edit child is
 * visible. The click handlers branch on the purpose saved by Init.
 */
using UnityEngine;

public class FunctionButtons : MonoBehaviour {

    private int itemIndex;

    private StandEditor standEditor;

    private FunctionPurpose functionPurpose;

    public void Init(FunctionPurpose functionPurpose, int itemIndex, bool isEditActive)
    {
        this.functionPurpose = functionPurpose;
        this.itemIndex = itemIndex;
        // Only Material and Fan look up the StandEditor, and for them Camera.main must exist.
        // Every other purpose leaves standEditor null.
        switch (functionPurpose)
        {
            case FunctionPurpose.Material:
            case FunctionPurpose.Fan:
                standEditor = Camera.main.GetComponent<StandEditor>();
                break;
        }
        Show();
        // FindChild searches only direct children by name, so the Edit button must sit directly
        // under this object.
        transform.FindChild("Edit").gameObject.SetActive(isEditActive);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void CheckClicked()
    {
        switch(functionPurpose)
        {
            case FunctionPurpose.Fan:
                break;
            case FunctionPurpose.Material:
                break;
        }
    }

    public void EditClicked()
    {
        switch (functionPurpose)
        {
            case FunctionPurpose.Fan:
                break;
            case FunctionPurpose.Material:
                break;
        }
    }
}
