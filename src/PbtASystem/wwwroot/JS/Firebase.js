// The app's bridge to Firebase: sign-in (Auth) and the chronicle's documents (Firestore).
import { initializeApp } from "firebase/app";
import { getAuth, onAuthStateChanged, GoogleAuthProvider, signInWithPopup, createUserWithEmailAndPassword, signInWithEmailAndPassword, signOut } from "firebase/auth";
import { getFirestore, collection, doc, getDocs, getDoc, setDoc, deleteDoc } from "firebase/firestore";

const app = initializeApp({
	apiKey: "pbtasystem-web",
	authDomain: "pbtasystem.firebaseapp.com",
	projectId: "pbtasystem"
});
const auth = getAuth(app);
const db = getFirestore(app);
let authReference = null;

export function setAuthReference(dotNetReference) {
	authReference = dotNetReference;
	onAuthStateChanged(auth, user => authReference.invokeMethodAsync("OnUserChanged", user?.email ?? ""));
}

async function signIn(action) {
	try {
		await action();
	} catch (error) {
		await authReference.invokeMethodAsync("OnAuthError", error.code ?? error.message);
	}
}

export const loginWithGoogle = () => signIn(() => signInWithPopup(auth, new GoogleAuthProvider()));
export const createUser = (mail, pass) => signIn(() => createUserWithEmailAndPassword(auth, mail, pass));
export const loginUser = (mail, pass) => signIn(() => signInWithEmailAndPassword(auth, mail, pass));
export const logout = () => signOut(auth);

export async function getAll(name) {
	const snapshot = await getDocs(collection(db, name));
	return JSON.stringify(snapshot.docs.map(document => document.data()));
}

export async function getOne(name, id) {
	const snapshot = await getDoc(doc(db, name, id));
	return snapshot.exists() ? JSON.stringify(snapshot.data()) : null;
}

export const store = (name, id, json) => setDoc(doc(db, name, id), JSON.parse(json));
export const remove = (name, id) => deleteDoc(doc(db, name, id));
