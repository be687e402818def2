/*
 * Routes interface button clicks to handlers: each one first removes any active tutorial, then
 * either messages the stored object directly when its name contains "ShopDialog" or calls the
 * matching static InterfaceFunction method.
 */
using UnityEngine;
using Beebyte.Obfuscator;

public class InterfaceFuncManager : MonoBehaviour
{

    GameObject obj;
    /// <summary>
    /// Starts false, so account clicks do nothing until init or setClickedEvent(true) runs.
    /// </summary>
    bool clickedEvent = false;

    public void setClickedEvent(bool clickedEvent)
    {
        this.clickedEvent = clickedEvent;
    }

    /// <summary>
    /// Must run before any stamina, cash or gold click, since those read obj.name and would throw
    /// on a null obj.
    /// </summary>
    public void init(GameObject obj)
    {
        this.obj = obj;
        this.clickedEvent = true;
    }

    void deleteTutorial()
    {
        if (TutorialManager.tutorialmanager != null)
        {
            TutorialManager.tutorialmanager.deleteTutorialFunc();
        }
    }

    [SkipRename]
    void accountClicked()
    {
        if (clickedEvent)
        {
            deleteTutorial();
            InterfaceFunction.accountClicked(obj);
        }
    }
    
    [SkipRename]
    void accountClickedOption()
    {
        if (clickedEvent)
        {
            deleteTutorial();
            InterfaceFunction.accountClickedOption(obj);
        }
    }
    
    [SkipRename]
    void staminaClicked()
    {
        deleteTutorial();
        if (obj.name.Contains("ShopDialog"))
        {
        	obj.SendMessage("staminaClicked", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
        	InterfaceFunction.staminaClicked(obj);
    	}
    }
    
    [SkipRename]
    void cashClicked()
    {
        deleteTutorial(); 
        
        if (obj.name.Contains("ShopDialog"))
        {
        	// Cash is forwarded under the name rubyClicked, so the shop dialog must handle that
        	// name; DontRequireReceiver keeps a missing handler from raising an error.
        	obj.SendMessage("rubyClicked", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
        	InterfaceFunction.cashClicked(obj, -200f);
        }
    }
    
    [SkipRename]
    void goldClicked()
    {
        deleteTutorial();
        
        if (obj.name.Contains("ShopDialog"))
        {
        	obj.SendMessage("goldClicked", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
        	InterfaceFunction.goldClicked(obj);
        }
    }
    
    [SkipRename]
    void messageButtonClicked()
    {
        deleteTutorial();
        InterfaceFunction.messageButtonClicked(obj);
    }

    [SkipRename]
    void chatClicked()
    {
        deleteTutorial();
        InterfaceFunction.chatClicked(obj);
    }
    
    
}
