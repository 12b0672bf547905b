/*
 * Declares a BaseEntity subtype that adds no members of its own.
 */
using UnityEngine;

public class DropBox : BaseEntity {
}
