/*
 * Controller2D used for NPCs, with no behavior of its own.
 */
using UnityEngine;

public class NPCController : Controller2D
{
}
