/*
 * Two stage kinds: Stage is zero and Book is one.
 */
using UnityEngine;

public enum StageType
{
	Stage,
	Book
};
