/*
 * Street obstacle whose behaviour comes entirely from HarmObject.
 */
using System;using System.Collections;
using UnityEngine;


public class StreetLamp : HarmObject
{
}
