/*
 * Marker attribute for properties only; it carries no data of its own.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute {
	public ExposePropertyAttribute() {
	}
}
