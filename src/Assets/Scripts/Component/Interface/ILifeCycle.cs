/// <summary>
/// SDK实现此接口，接口方法生命周期。
/// </summary>
public class ILifeCycle
{

	/// <summary>
	/// Empty virtual bodies let a plugin override only the lifecycle events it needs.
	/// </summary>
	public virtual void ApplicationDidFinishLaunching(){

	}

	public virtual void ApplicationDidEnterBackground(){

	}

	public virtual void ApplicationWillEnterForeground(){

	}

	public virtual void ApplicationWillExit(){
		
	}

}
