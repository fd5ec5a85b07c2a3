// Stand-in for the Firebase JS SDK (firebase/auth) that keeps its data in the browser: users and
// the signed-in user live in window.localStorage. Passwords are kept as SHA-256 hex hashes
// (plain text only on insecure origins, which lack crypto.subtle). Google sign-in asks the
// e-mail with window.prompt; those accounts have no password.

const auths = new WeakMap();

export function getAuth(app) {
	if (!auths.has(app)) {
		const key = `firebase-standin/${app.options.projectId ?? app.name}/auth/`;
		auths.set(app, { app, usersKey: key + "users", currentKey: key + "current", listeners: new Set() });
	}
	return auths.get(app);
}

const read = (key, fallback) => JSON.parse(window.localStorage.getItem(key)) ?? fallback;
const current = auth => read(auth.currentKey, null);
const later = action => setTimeout(action, 0);
const hex = bytes => Array.from(new Uint8Array(bytes), b => b.toString(16).padStart(2, "0")).join("");
const normalize = email => String(email ?? "").trim().toLowerCase();
const valid = email => /^[^\s@]+@[^\s@]+\.[^\s@]+$/.test(email);

async function hash(password) {
	password = String(password ?? "");
	if (!globalThis.crypto?.subtle) return password;
	return hex(await crypto.subtle.digest("SHA-256", new TextEncoder().encode(password)));
}

function fail(code) {
	const error = new Error(`Firebase: Error (${code}).`);
	error.code = code;
	throw error;
}

function signInAs(auth, email, passwordHash) {
	const users = read(auth.usersKey, {});
	users[email] ??= { uid: hex(crypto.getRandomValues(new Uint8Array(14))), passwordHash };
	window.localStorage.setItem(auth.usersKey, JSON.stringify(users));
	return setCurrent(auth, { email, uid: users[email].uid });
}

function setCurrent(auth, user) {
	const changed = current(auth)?.uid !== user?.uid;
	if (user) window.localStorage.setItem(auth.currentKey, JSON.stringify(user));
	else window.localStorage.removeItem(auth.currentKey);
	if (changed) for (const callback of auth.listeners) later(() => callback(user && { ...user }));
	return { user: user && { ...user } };
}

export function onAuthStateChanged(auth, callback) {
	auth.listeners.add(callback);
	later(() => auth.listeners.has(callback) && callback(current(auth)));
	return () => auth.listeners.delete(callback);
}

export class GoogleAuthProvider {
	providerId = "google.com";
}

export async function signInWithPopup(auth, provider) {
	const email = normalize(window.prompt("Cuenta de Google (e-mail):", ""));
	if (!email) fail("auth/popup-closed-by-user");
	if (!valid(email)) fail("auth/invalid-email");
	return signInAs(auth, email, null);
}

export async function createUserWithEmailAndPassword(auth, email, password) {
	email = normalize(email);
	if (!valid(email)) fail("auth/invalid-email");
	if (read(auth.usersKey, {})[email]) fail("auth/email-already-in-use");
	if (String(password ?? "").length < 6) fail("auth/weak-password");
	return signInAs(auth, email, await hash(password));
}

export async function signInWithEmailAndPassword(auth, email, password) {
	email = normalize(email);
	if (!valid(email)) fail("auth/invalid-email");
	const account = read(auth.usersKey, {})[email] ?? fail("auth/user-not-found");
	if (account.passwordHash === null || account.passwordHash !== await hash(password)) fail("auth/wrong-password");
	return signInAs(auth, email, null);
}

export async function signOut(auth) {
	setCurrent(auth, null);
}
