// Stand-in for the game's EncryptManager: decode returns its argument unchanged. The hidden
// strings therefore stay as they are written, and are used as such for tags, animation states
// and coroutine names.
public class EncryptManager {

	private static EncryptManager instance;

	public static EncryptManager getInstance () {
		if (instance == null) {
			instance = new EncryptManager ();
		}
		return instance;
	}

	public string decode (string s) {
		return s;
	}
}
