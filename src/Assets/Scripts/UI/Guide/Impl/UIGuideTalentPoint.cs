/*
 * Declares a guide type with no members of its own, so all its behavior comes from UIGuideBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuideTalentPoint : UIGuideBase
{
}
