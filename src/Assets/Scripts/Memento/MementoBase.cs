/*
 * Base of save-state snapshots: each subclass captures one aspect of a scene object from its
 * Transform when constructed, writes it to a string, reads it back and applies it to a GameObject.
 * CreateMemento maps an Identifier to the matching subclass. Restoring is two calls in order:
 * RestoreFromString loads the value, then RestoreGob applies it.
 */
using UnityEngine;
public abstract class MementoBase
{
    /// <summary>
    /// Explicit values fix each kind's number. A new kind also needs a case in CreateMemento and an
    /// ID override in its subclass.
    /// </summary>
    public enum Identifier
    {
        None                = 0,
        TransformRounded    = 1,
        Transform           = 2,
        LightState          = 3,
        TriggerAreaEnter    = 4,
        Door                = 5,
        TransformRoundedPlus = 6,
        TransfPath          = 7,
        TransformKinematic  = 8,
		TransfRotateBy		= 9,
		Audio				= 10,
		TriggerAreaExit		= 11,
		ReceiverTrigDataIndex = 12,
		ChangeReceiver		= 13,
		Sender				= 14,
		SwitchLR			= 15,
		PushableOnPath		= 16,
		TransfRotateTo		= 17,
		Grabber				= 18,
		SwitchOnePressUsed	= 19,
		SwitchConnection	= 20,
		EffectSparks		= 21,
		TransfPathPlus		= 22,
		SwitchHoldUsed		= 23,
		Crossroad			= 24,
    }

    /// <summary>
    /// Snapshots the current state. None and any unhandled value log an error and return null, so
    /// callers must check the result.
    /// </summary>
    public static MementoBase CreateMemento( Identifier type, Transform transform ) 
    {
        switch( type ) 
        {
            case Identifier.Transform: return new MementoTransform( transform );
            case Identifier.TransformRounded: return new MementoTransformRounded( transform );
            case Identifier.LightState: return new MementoLightState( transform );
            case Identifier.TriggerAreaEnter: return new MementoTriggerAreaEnter( transform );
            case Identifier.Door: return new MementoDoor( transform );
            case Identifier.TransformRoundedPlus: return new MementoTransformRoundedPlus( transform );
            case Identifier.TransfPath: return new MementoTransfPath( transform );
            case Identifier.TransfRotateBy: return new MementoTransfRotateBy( transform );
            case Identifier.TransformKinematic: return new MementoTransformKinematic( transform );
			case Identifier.Audio: return new MementoAudio( transform );
			case Identifier.TriggerAreaExit: return new MementoTriggerAreaExit( transform );
			case Identifier.ReceiverTrigDataIndex: return new MementoReceiverTrigDataIndex( transform );
			case Identifier.ChangeReceiver: return new MementoChangeReceiver( transform ); 
			case Identifier.Sender: return new MementoSender( transform );
			case Identifier.SwitchLR: return new MementoSwitchLR( transform );
			case Identifier.PushableOnPath: return new MementoPushableOnPath( transform );
			case Identifier.TransfRotateTo: return new MementoTransfRotateTo( transform );
			case Identifier.Grabber: return new MementoGrabber( transform );
			case Identifier.SwitchOnePressUsed: return new MementoSwitchOnePressUsed( transform );
			case Identifier.SwitchConnection: return new MementoSwitchConnection( transform );
			case Identifier.EffectSparks: return new MementoEffectSparks( transform );
			case Identifier.TransfPathPlus: return new MementoTransfPathPlus( transform );
			case Identifier.SwitchHoldUsed: return new MementoSwitchHoldUsed( transform );
			case Identifier.Crossroad: return new MementoCrossroad( transform );
            default: 
                Debug.LogError( "You forgot to implement switch case for " + type.ToString() ); // ERROR HANDLING
                return null;
        }
    }

    /// <summary>
    /// Subclasses override this to report their kind; the base reports None.
    /// </summary>
    public virtual Identifier ID
    {
        get { return Identifier.None; }
    }

    /// <summary>
    /// Protected, so snapshots come only from subclasses or CreateMemento.
    /// </summary>
    protected MementoBase() {}   // Factory only
    
    public abstract string SaveAsString();
    public abstract void RestoreFromString( string str );
    public abstract void RestoreGob( ref GameObject gob );
}
