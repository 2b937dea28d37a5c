using System;
using System.Collections.Generic;

using Common;

namespace ZenreVex.ParseAndProcess;

/// <summary>
/// A really ugly and fast string parser.
/// So please don't try any funky stuff in the OnTrigged method that is going to call
/// all sorts of code in another part of the project.
/// It works best at very long texts since it checks all Triggers at one pass.
/// </summary>
public class StringTriggersSet
{
    /// <summary>
    /// WARNING: Careful with this one since it will be reused
    /// if you need to store the HitLength you will need to create copy of it
    /// </summary>
    private List<StringTrigger> Triggers;

    /// <summary>
    /// Upper bound of the sorted first characters, so any char above it is rejected before scanning
    /// firstChars.
    /// </summary>
    public char MaxChar;

    private char[] firstChars;

    private bool checkFirst = true;

    private StringTrigger currentTrigger;

    /// <summary>
    /// Smallest InitialIndex + MaxLengthToCheck among triggers; CheckLength skips its RemoveAll
    /// until the scan index reaches it. Example: InitialIndex 100 with window 50 gives 150.
    /// </summary>
    private int closestToTimeout;

    public bool HasTriggers => Triggers?.Count > 0;
        
    /// <summary>
    /// Takes the caller's list itself and sorts it in place, so later removals also change the
    /// caller's list.
    /// </summary>
    public void AddTriggers(List<StringTrigger> triggers)
    {
        Triggers = triggers;
        Triggers.SortBy(x => x.FirstChar);
        UpdateFirstChars();
    }

    public void AddTrigger(string triggerString, int initialIndex, int? maxLengthToCheck, Action action)
    {
        if (Triggers == null)
        {
            Triggers = new List<StringTrigger>();
        }

        Triggers.Add(new StringTrigger
        {
            InitialIndex = initialIndex,
            MaxLengthToCheck = maxLengthToCheck,
            OnTrigged = action,
            TriggerString = triggerString,
        });
            
        Triggers.SortBy(x => x.FirstChar);
        UpdateFirstChars();
    }

    /// <summary>
    /// Checks all Triggers
    /// </summary>
    /// <param name="c"></param>
    /// <param name="currentIndex"></param>
    public void Check(char c, int currentIndex)
    {
        // Only one trigger is followed at a time; a partial match holds the scan until it
        // completes or breaks.
        if (checkFirst)
        {
            if (!ContainsFirst(c))
            {
                // no match
                CheckLength(currentIndex);
                return;
            }

            checkFirst = false;
            // firstChars is built in the same sorted order as Triggers, so a char's index there is
            // the trigger's index; with duplicate first chars only the earliest is followed.
            currentTrigger = Triggers[firstChars.IndexOf(c)];
            // if it is a one char Trigger
            if (currentTrigger.TriggerString.Length == 1)
            {
                // Removed before the action runs so the action sees the set without this trigger
                // and the scan restarts from first chars.
                RemoveTrigger(currentTrigger);
                currentTrigger.OnTrigged();
            }
            else // it just hit the first char
            {
                currentTrigger.HitLength = 1;
            }
        }
        else if (currentTrigger.TriggerString[currentTrigger.HitLength] != c)
        {
            // if the Trigger is not hit anymore
            currentTrigger.HitLength = 0;
            // The mismatching char is not tested as a new first char, so a marker starting on it
            // is missed.
            currentTrigger = null;
            checkFirst = true;
        }
        else
        {
            // if it is matched the Trigger one more time
            currentTrigger.HitLength += 1;
            if (currentTrigger.HitLength == currentTrigger.TriggerString.Length) // if it is matched the whole Trigger
            {
                RemoveTrigger(currentTrigger);
                currentTrigger.OnTrigged();
            }
        }

        CheckLength(currentIndex);
    }

    public void RemoveTrigger(StringTrigger trigger)
    {
        Triggers.Remove(trigger);
        checkFirst = true;
        UpdateFirstChars();
    }

    /// <summary>
    /// Removes the Trigger that are over the MaxLengthToCheck limit
    /// </summary>
    /// <param name="currentIndex"></param>
    public void CheckLength(int currentIndex)
    {
        // Triggers without a window compare against null and are never removed here. Example:
        // InitialIndex 10, window 5 is dropped at index 15.
        if (currentIndex >= closestToTimeout && Triggers.RemoveAll(x => currentIndex - x.InitialIndex >= x.MaxLengthToCheck) > 0)
        {
            UpdateFirstChars();
        }
    }

    public bool ContainsFirst(char c)
    {
        // Relies on firstChars being sorted ascending, which lets the loop stop at the first
        // larger value.
        if (!HasTriggers || c > MaxChar) return false;
        var arr = firstChars;
        var i = 0;
        while(i < arr.Length)
        {
            var value = arr[i];
            if (c < value) return false;
            if (value == c) return true;
            i++;
        }
        return false;
    }

    private void UpdateFirstChars()
    {
        if (!HasTriggers)
        {
            firstChars = null;
            return;
        }

        firstChars = new char[Triggers.Count];
        // Reset to the maximum so that with no windowed triggers CheckLength never removes
        // anything.
        closestToTimeout = int.MaxValue;

        for (var i = 0; i < Triggers.Count; i++)
        {
            var trigger = Triggers[i];
            firstChars[i] = trigger.FirstChar;
            if (trigger.MaxLengthToCheck != null)
            {
                if (trigger.InitialIndex + trigger.MaxLengthToCheck.Value < closestToTimeout)
                {
                    closestToTimeout = trigger.InitialIndex + trigger.MaxLengthToCheck.Value;
                }
            }
        }

        // Last element is the largest because Triggers is kept sorted by FirstChar.
        MaxChar = firstChars[firstChars.Length - 1];
    }

    /// <summary>
    /// Resets all currently hit Triggers.
    /// </summary>
    public void Reset()
    {
        // Clears partial matches but not currentTrigger; checkFirst makes it be picked anew.
        if (HasTriggers)
        {
            Triggers.ForEach(x => x.HitLength = 0);
            UpdateFirstChars();
        }

        checkFirst = true;
    }
}

public class StringTrigger
{
    public Action OnTrigged;

    public string TriggerString;

    public int InitialIndex;

    public int? MaxLengthToCheck;

    /// <summary>
    /// We need this to see how far the Trigger has been hit.
    /// </summary>
    public int HitLength;

    public char FirstChar => TriggerString[0];
}
