/*
 * Rebuilds a command program from XML text into a SyntaxElement tree and, except in
 * LoadInFunctionNoVisuals, into matching on-screen objects. The text comes from a Resources text
 * asset or a PlayerPrefs string, and SyntaxElement.createFromXml parses it. The tree goes onto the
 * root container or a given function scope. The tree's Visit is handed CreateVisuals, which clones
 * the command object that getGameObject finds by name and wires it to its node. Each public loader
 * first resets or sets conditionCount, previousCommand and insideFunction, because CreateVisuals
 * carries them from node to node within one visit.
 */
using UnityEngine;
using System;

public class LoadFunction : MonoBehaviour
{
    /// <summary>
    /// Source of the command objects that getGameObject searches by name; LoadInFunctionNoVisuals
    /// fetches it from the CommandList object when it is unassigned.
    /// </summary>
    [SerializeField]
    CommandUnlocking cU;

    /// <summary>
    /// The gameobject that has the root syntax container that the commands are spawned into 
    /// </summary>
    [SerializeField]
    GameObject rootScope;
    string loadedData;
    /// <summary>
    /// Object named PulseCommand, looked up again by each loader that builds visuals; when present,
    /// its NewCommandsGlow stops the palette glow for every command that gets loaded.
    /// </summary>
    GameObject NCG;
    /// <summary>
    /// This bool is set to true when the function:LoadInFunction() has been called and executed
    /// </summary>
    [NonSerialized]
    public bool loaded = false;
    /// <summary>
    /// This int keeps track of how many times LeftOfORAnd has been seen, for and or or commands there should be 2 conditions
    /// </summary>
    int conditionCount;
    /// <summary>
    /// This variable keeps track of the previous if or repeat command so that we know who the new not command's parent is 
    /// </summary>
    GameObject previousCommand;
    /// <summary>
    /// This bool keeps track of whether or not the commands being loaded in are inside a function command
    /// </summary>
    bool insideFunction;

    public void Start()
    {
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Loads a Resources text asset by path, replaces the root container's syntax tree with it and
    /// builds its visuals; when the asset cannot be loaded nothing changes and loaded keeps its old
    /// value.
    /// </summary>
    public void LoadInFunction(string filePath)
    {

        NCG = GameObject.Find("PulseCommand");
        conditionCount = 0;
        insideFunction = false;

        previousCommand = null;
        // Resources.Load gives null for a missing path, and the as-cast gives null for an asset
        // that is not text, so both cases skip the load.
        TextAsset tA = Resources.Load(filePath) as TextAsset;
        if (tA != null)
        {

            SyntaxElement se = SyntaxElement.createFromXml(tA.text);
            rootScope.GetComponent<RootSyntaxContainer>().syntaxElement = se;
            // Node order matters here: a condition node is parented to the previousCommand that an
            // earlier if or repeat node set.
            se.Visit(this.CreateVisuals, 0, 0);
            // Layout runs once, after every node has its object.
            rootScope.GetComponent<RootSyntaxContainer>().RepositionAll();
            loaded = true;
        }
    }

    /// <summary>
    /// Parses the asset into the given scope without creating any objects. se must be a ScopeBlock
    /// and receives the parsed root's child list. Returns se on success or null when the asset
    /// cannot be loaded.
    /// </summary>
    public SyntaxElement LoadInFunctionNoVisuals(string filePath, SyntaxElement se)
    {
        insideFunction = false;
        conditionCount = 0;
        if (cU == null)
        {
            cU = GameObject.Find("CommandList").GetComponent<CommandUnlocking>();
        }
        previousCommand = null;
        TextAsset tA = Resources.Load(filePath) as TextAsset;
        if (tA != null)
        {

            // The parsed root is cast to ScopeBlock as well; only its children move into se, so
            // the object the caller holds stays the same.
            SyntaxElement f = SyntaxElement.createFromXml(tA.text);
            ((ScopeBlock)se).childElements = ((ScopeBlock)f).childElements;
            loaded = true;
        }
        else
        {
            // A null return tells the caller that nothing was loaded.
            se = null;
        }
        return se;
    }

    /// <summary>
    /// Loads a saved function body from PlayerPrefs into functionElement and builds its visuals as
    /// objects inside a function.
    /// </summary>
    public void LoadInFunctionFromPref(string playerPref, ScopeBlock functionElement)
    {

        NCG = GameObject.Find("PulseCommand");
        conditionCount = 0;
        previousCommand = null;
        string loadedCommands = PlayerPrefs.GetString(playerPref);
        // Set before Visit so that every SyntaxVisuals created in this load gets inFunction true.
        insideFunction = true;

        // PlayerPrefs.GetString returns an empty string for a missing key, so an unsaved function
        // leaves functionElement untouched.
        if (loadedCommands != string.Empty)
        {
            Debug.Log("Loaded string " + loadedCommands);
            SyntaxElement se = SyntaxElement.createFromXml(loadedCommands);
            functionElement.childElements = ((ScopeBlock)se).childElements;
            // The first and last saved entries are dropped from the body, so five saved children
            // leave the middle three.
            functionElement.childElements.RemoveFirst();
            functionElement.childElements.RemoveLast();
            se.Visit(this.CreateVisuals, 0, 0);
            rootScope.GetComponent<RootSyntaxContainer>().RepositionAll();
        }
    }

    /// <summary>
    /// This function loads in the variables from player prefs and sets up the visuals for those variables, it is used to load in the saved data
    /// </summary>
    /// <param name="playerPref">the player pref variable where the data is saved</param>
    public void LoadInFunctionFromPref(string playerPref)
    {

        // Same reset as the other loaders; insideFunction false marks the created visuals as
        // top-level.
        NCG = GameObject.Find("PulseCommand");
        conditionCount = 0;
        previousCommand = null;
        insideFunction = false;
        string loadedCommands = PlayerPrefs.GetString(playerPref);

        if (loadedCommands != string.Empty)
        {
            Debug.Log("Loaded string " + loadedCommands);
            SyntaxElement se = SyntaxElement.createFromXml(loadedCommands);
            // Unlike the function overload, the parsed tree replaces the root container's whole
            // syntax tree.
            rootScope.GetComponent<RootSyntaxContainer>().syntaxElement = se;
            se.Visit(this.CreateVisuals, 0, 0);
            rootScope.GetComponent<RootSyntaxContainer>().RepositionAll();
        }
    }

    /// <summary>
    /// this method is the function that is called when visiting each node
    /// </summary>
    /// <param name="element">the syntax element that is being visisted and set up visuals for</param>
    /// <param name="x">the x pos for the visuals</param>
    /// <param name="y">the y pos for the visuals</param>
    /// <param name="connectTo">not used</param>
    private void CreateVisuals(SyntaxElement element, int x, int y, SyntaxElement.IAttachedObject[] connectTo)
    {
        // Start/end nodes get no new object: the existing command object found by name is bound to
        // the node, and both its SyntaxVisuals and its SyntaxContainer point back at it.
        if (element is StartEndCommand)
        {
            element.attachedObject = getGameObject(element.NameOfObject).GetComponent<SyntaxVisuals>();
            ((SyntaxVisuals)element.attachedObject).syntaxElement = element;
            ((SyntaxVisuals)element.attachedObject).gameObject.GetComponent<SyntaxContainer>().syntaxElement = element;
            
        }
        else if (element.NameOfObject != null)
        {
            // Every other node with a name gets a clone of the matching command object under the
            // root scope, at the x, y that Visit supplied; nodes whose NameOfObject is null get no
            // object.
            GameObject g = Instantiate(getGameObject(element.NameOfObject), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            g.transform.parent = rootScope.transform;
            g.transform.localScale = new Vector3(1, 1, 1);
            g.transform.localPosition = new Vector3(x, y, 0);
            // A loaded copy is dragged as itself rather than spawning a new copy, and its ToolTip
            // child is destroyed.
            g.GetComponent<UIDragDropItem>().cloneOnDrag = false;

            Destroy(g.transform.FindChild("ToolTip").gameObject);
            g.SetActive(true);
            SyntaxVisuals s = g.GetComponent<SyntaxVisuals>();
            // Objects with two dropdowns keep both choices in one integer parameter, the tens
            // digit on the left and the units on the right: Parameter "37" sets the left list to 3
            // and the right to 7.
            if (g.transform.FindChild("DropDownLeft") != null)
            {
                //This is an ugly temporary fix for the condition loading 
                Transform leftCondition = g.transform.FindChild("DropDownLeft");
                // Integer division already truncates, so 37 / 10 gives 3 before rounding. A
                // Parameter that is not an integer string makes Convert.ToInt32 throw.
                leftCondition.GetComponent<UIPopupList>().value = (Mathf.RoundToInt(Convert.ToInt32(element.Parameter) / 10 )).ToString();
                leftCondition.GetComponent<LeftConditionContainer>().se = element;

                s.labelLeft = g.transform.FindChild("DropDownLeft").GetComponentInChildren<UILabel>();

                Transform rightCondition = g.transform.FindChild("DropDownRight");
                rightCondition.GetComponent<UIPopupList>().value = (Convert.ToInt32(element.Parameter) % 10 ).ToString();
                rightCondition.GetComponent<RightConditionContainer>().se = element;

                s.labelRight = g.transform.FindChild("DropDownRight").GetComponentInChildren<UILabel>();
            }
            else if (g.GetComponentInChildren<UIPopupList>() != null)
            {
                // A single dropdown takes the parameter text directly, and its object is linked to
                // the node if it holds a left or plain condition container.
                g.GetComponentInChildren<UIPopupList>().value = element.Parameter;
                s.labelLeft = g.GetComponentInChildren<UIPopupList>().GetComponentInChildren<UILabel>();

                if (g.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<LeftConditionContainer>())
                {
                    g.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<LeftConditionContainer>().se = element;

                }
                else if (g.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>())
                {
                    // The node is cast straight to Condition, so this branch requires a condition
                    // node.
                    g.GetComponentInChildren<UIPopupList>().gameObject.GetComponent<ConditionContainer>().condition = (Condition)element;

                }
                
            }
            // Setup shared by every cloned command: link the node, record whether this load is a
            // function body, build its container, call OnClick and stop its pulsing.
            s.syntaxElement = element;
            s.inFunction = insideFunction;
            s.SetUpContainer();
            s.OnClick();
            s.pulseGlow = false;
            // NCG is null when the scene has no PulseCommand object. Otherwise the palette glow is
            // stopped for the command whose name matches the clone's name before '('.
            if (NCG != null)
            {
                NCG.GetComponent<NewCommandsGlow>().StopGlowCall(g);
            }
            if (element is RepeatCommand)
            {
                // A repeat-until or if with an AND or OR condition gets an extra operator object,
                // named after the type, that shares the command's condition and highlight.
                if (element.NameOfObject == "Repeat_Until")
                {
                    g.GetComponent<RepeatUntilVisuals>().LoadInVisuals();
                    Condition.ConditionType ct = ((RepeatCommand)element).condition.conditionType;
                    if (ct == Condition.ConditionType.AND || ct == Condition.ConditionType.OR)
                    {
                        GameObject condition = Instantiate(getGameObject(ct.ToString()), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                        condition.transform.parent = g.transform;
                        condition.transform.localScale = new Vector3(1, 1, 1);
                        condition.GetComponent<ConditionVisuals>().parentContainer = g.GetComponent<SyntaxContainer>();
                        condition.GetComponent<ConditionVisuals>().condition = ((RepeatCommand)element).condition;
                        condition.GetComponent<ConditionVisuals>().highLight = g.GetComponent<RepeatUntilVisuals>().highLight;
                        //Text for or/and is opposite of what it should display as default is set to and so we need to have it so that when ct==or, and::not< or > etc....
                        //It should be or<and> etc.....
                        string a, b;
                        // Picks the label order for SetConditionType: a type name containing A
                        // (AND) puts AndLabel first, otherwise (OR) OrLabel comes first.
                        if (ct.ToString().Contains("A"))
                        {
                            a = "AndLabel";
                            b = "OrLabel";
                        }
                        else
                        {
                            a = "OrLabel";
                            b = "AndLabel";
                        }
                        condition.GetComponent<ConditionVisuals>().SetConditionType(ct, a, b);
                    }
                }
            }
            if (element is IfCommand)
            {
                // Loaded if objects always show their background and resize their box collider to
                // their content.
                g.GetComponent<IfCommandVisuals>().ifCommand = (IfCommand)element;
                g.GetComponent<IfCommandVisuals>().turnOffBackground = false;
                g.GetComponent<IfCommandVisuals>().background.SetActive(true);
                g.GetComponent<UIWidget>().autoResizeBoxCollider = true;
                Condition.ConditionType ct = ((IfCommand)element).condition.conditionType;
                if (ct == Condition.ConditionType.AND || ct == Condition.ConditionType.OR)
                {
                    GameObject condition = Instantiate(getGameObject(ct.ToString()), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                    condition.transform.parent = g.transform;
                    condition.transform.localScale = new Vector3(1, 1, 1);
                    condition.GetComponent<ConditionVisuals>().parentContainer = g.GetComponent<SyntaxContainer>();
                    condition.GetComponent<ConditionVisuals>().condition = ((IfCommand)element).condition;
                    condition.GetComponent<ConditionVisuals>().highLight = g.GetComponent<IfCommandVisuals>().highLight;
                    //Text for or/and is opposite of what it should display as default is set to and so we need to have it so that when ct==or, and::not< or > etc....
                    //It should be or<and> etc.....
                    string a, b;
                    if (ct.ToString().Contains("A"))
                    {
                        a = "AndLabel";
                        b = "OrLabel";
                    }
                    else
                    {
                        a = "OrLabel";
                        b = "AndLabel";
                    }
                    condition.GetComponent<ConditionVisuals>().SetConditionType(ct, a, b);
                }
            }
            // A condition is parented to the last if or repeat object. When that object sits
            // inside another container rather than directly under RootScope, the condition goes to
            // that container instead.
            if (element is Condition)
            {
                g.transform.parent = previousCommand.transform;
                if (previousCommand.transform.parent.name != "RootScope")
                {
                    g.transform.parent = previousCommand.transform.parent;
                }

                // The new parent's name picks the owner: a name containing "if" takes the
                // condition from IfCommandVisuals. Anything else takes it from RepeatUntilVisuals
                // and also sets up its repeat values.
                if (g.transform.parent.name.ToLower().Contains("if"))
                {

                    g.GetComponent<ConditionVisuals>().condition = (g.transform.parent.GetComponent<IfCommandVisuals>().syntaxElement as IfCommand).condition;
                }
                else
                {
                    g.GetComponent<ConditionVisuals>().condition = (g.transform.parent.GetComponent<RepeatUntilVisuals>().syntaxElement as RepeatCommand).condition;
                    g.GetComponent<ConditionVisuals>().SetUpRepeatValues();
                }
                
                if (g.GetComponent<ConditionVisuals>().condition.conditionType == Condition.ConditionType.OR ||
                    g.GetComponent<ConditionVisuals>().condition.conditionType == Condition.ConditionType.AND)
                {
                    // Both sides of an AND/OR are flagged as loading and start as left;
                    // conditionCount then moves every second one to the right.
                    g.GetComponent<ConditionVisuals>().LoadingIn = true;
                    g.GetComponent<ConditionVisuals>().LeftOfOrAnd = true;
                    // For AND and OR, conditions arrive in pairs: the first seen is left of the
                    // operator and the second is right, after which the counter restarts.
                    if (conditionCount == 1)
                    {

                        g.GetComponent<ConditionVisuals>().LeftOfOrAnd = false;
                        conditionCount = 0;
                    }
                    else
                        conditionCount++;
                }
                Destroy(g.GetComponent<UIDragDropContainer>());
                // attachedObject is cleared while SetUpCondition runs and restored afterwards, so
                // the node keeps whatever object it had before.
                SyntaxElement.IAttachedObject oldAttachedObject = element.attachedObject;
                element.attachedObject = null;
                g.GetComponent<ConditionVisuals>().SetUpCondition((Condition)element);
                element.attachedObject = oldAttachedObject;
                // A NOT gets an extra not object, placed 25 units above x, y and then reparented
                // to the condition's parent. The local position it has after that move is stored
                // as its left or right origin, according to the side chosen above.
                if (((Condition)element).conditionType == Condition.ConditionType.NOT)
                {
                    GameObject notCondition = Instantiate(getGameObject("not"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                    notCondition.transform.parent = g.transform;
                    notCondition.transform.localScale = new Vector3(1, 1, 1);
                    notCondition.GetComponent<UI2DSprite>().sprite2D = notCondition.GetComponent<ConditionVisuals>().newNotSprite;
                    notCondition.GetComponent<UI2DSprite>().MakePixelPerfect();

                    notCondition.transform.localPosition = new Vector3(x,y+25,0);
                    notCondition.transform.FindChild("NotLabel").transform.localPosition = new Vector3(0, 70);
                    notCondition.transform.parent = g.transform.parent;

                    if (g.GetComponent<ConditionVisuals>().LeftOfOrAnd)
                    {
                        notCondition.GetComponent<ConditionVisuals>().notOriginLeft = notCondition.transform.localPosition;
                    }
                    else
                    {
                        notCondition.GetComponent<ConditionVisuals>().notOriginRight = notCondition.transform.localPosition;
                    }

                    notCondition.GetComponent<ConditionVisuals>().condition = g.GetComponent<ConditionVisuals>().condition;
                    notCondition.GetComponent<UIDragDropItem>().cloneOnDrag = false;
                    Destroy(notCondition.transform.FindChild("ToolTip").gameObject);
                }

            }
            // Only plain repeats size their box; repeat-until objects also skip ResetDepths below.
            if (element is RepeatCommand && element.NameOfObject!= "Repeat_Until")
            {
                g.GetComponent<RepeatCommandVisuals>().SetUpBox();
            }

            if (element.NameOfObject != "Repeat_Until")
            {
                s.ResetDepths();
            }
            // Turns the clone's collider on when it has one.
            if (g.collider != null)
            {
                g.collider.enabled = true;
            }

            // Only if and repeat objects become previousCommand, so each later condition attaches
            // to the nearest such object before it.
            if (element is RepeatCommand || element is IfCommand)
            {
                previousCommand = g;
            }
        }

    }

    /// <summary>
    /// Returns the first command in cU.allCommands whose name matches s ignoring case, so
    /// "repeat_until" finds "Repeat_Until"; returns null when none matches.
    /// </summary>
    private GameObject getGameObject(string s)
    {
        foreach (GameObject g in cU.allCommands)
        {
            if (g.name.ToLower() == s.ToLower())
            {
                return g;
            }
        }

        return null;
    }
 
}
