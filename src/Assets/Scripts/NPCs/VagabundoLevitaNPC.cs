using UnityEngine;

// The levitating tramp: an NPC the cursor treats as one (CasualCursor.IsNPC).
public class VagabundoLevitaNPC : NPC
{
}
