using UnityEngine;

public class BundleVersion {
	// Incrementar sempre que alterar o server-side file bundleVersion.txt
	public static readonly string current = "1.2";
}
