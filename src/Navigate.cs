/*
 * Eight navigation targets, StartGame at zero through Exit at seven.
 */
using UnityEngine;

public enum Navigate
{
	StartGame, Shop, Character, More, Help, About, Setup, Exit
}
