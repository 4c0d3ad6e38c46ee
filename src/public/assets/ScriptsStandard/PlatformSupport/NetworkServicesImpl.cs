using System.Collections;

// The platform's network services.
public interface NetworkServicesImpl
{
	IEnumerator Initialize();
}
