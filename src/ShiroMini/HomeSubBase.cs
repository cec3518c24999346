namespace ShiroMini {
/// <summary>
/// A home sub-screen: the home controller calls exe once a frame until isEnd.
/// </summary>
public interface HomeSubBase {
	void exe();
	bool isEnd();
}
}
