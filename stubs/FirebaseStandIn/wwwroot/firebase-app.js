// Stand-in for the Firebase JS SDK (firebase/app): no servers, the data stays in the browser.

export function initializeApp(options, name = "[DEFAULT]") {
	return { name, options: { ...options } };
}
