/*
 * Player state that adds nothing beyond its base state.
 */
using Framework.AIModels;
using Dorreria;

public class PlayerStateIdle : StateBaseGeneric<PlayerController>
{
    public PlayerStateIdle(PlayerController inOwner)
        : base(inOwner)
    {

    }
}
