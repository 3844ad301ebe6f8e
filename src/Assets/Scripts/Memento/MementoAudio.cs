/// <summary>
/// Records whether the object's audio source was playing and saves it as "1" or "0". On restore it
/// either plays the BhvrAudio's own action or stops it.
/// </summary>
public class MementoAudio : MementoBase 
{
	public MementoAudio( UnityEngine.Transform trans ) 
	{
		if( trans.audio.isPlaying )
		{
			m_bIsPlaying = true;
		}
	}
	
	public override MementoBase.Identifier ID
	{ 
		get { return MementoBase.Identifier.Audio; }
	}
	
	public override string SaveAsString()
	{
		return m_bIsPlaying ? "1" : "0";
	}
	
	public override void RestoreFromString( string str )
	{
		// Any positive integer reads as playing; text that isn't an integer makes int.Parse throw.
		m_bIsPlaying = (int.Parse( str ) > 0) ? true : false;
	}
	
	public override void RestoreGob( ref UnityEngine.GameObject gob )
	{
		BhvrAudio audio = gob.GetComponent<BhvrAudio>();
		if( m_bIsPlaying ) 
		{
		    audio.Play( audio.m_action );
		}
		else 
		{
		    audio.Stop();
		}
	}
	
	bool m_bIsPlaying;
}
