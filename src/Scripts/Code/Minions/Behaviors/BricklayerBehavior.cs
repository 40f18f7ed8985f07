/*
 * Lists positions relative to ground level; None is the zero value, so the default.
 */
using Highbrow;
using Highbrow.Gui;
using UnityEngine;

public enum BricklayerCondition
{
	None,
	AboveGroundLevel,
	GroundLevel,
	BelowGroundLevel,
}
