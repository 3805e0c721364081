/*
 * Declares one call that shows a hint dialog with text and an Action.
 */
using System;
using Allemex.Minifootball;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Controller.Common
{
    public interface IHintDialogController
    {
        void DisplayHintDialog(string content, Action action);
    }
}
