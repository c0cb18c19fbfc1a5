// Stand-in for Blazor.SubtleCrypto's script: AES-GCM under a key made from the SHA-256 of the key
// text; the cipher text is base64 of the 12-byte IV followed by the encrypted bytes.
const encoder = new TextEncoder();

async function aesKey(keyText) {
    const digest = await crypto.subtle.digest("SHA-256", encoder.encode(keyText));
    return crypto.subtle.importKey("raw", digest, "AES-GCM", false, ["encrypt", "decrypt"]);
}

export async function encrypt(keyText, text) {
    const iv = crypto.getRandomValues(new Uint8Array(12));
    const data = new Uint8Array(await crypto.subtle.encrypt({ name: "AES-GCM", iv }, await aesKey(keyText), encoder.encode(text)));
    const all = new Uint8Array(iv.length + data.length);
    all.set(iv);
    all.set(data, iv.length);
    return btoa(String.fromCharCode(...all));
}

export async function decrypt(keyText, cipherText) {
    const all = Uint8Array.from(atob(cipherText), c => c.charCodeAt(0));
    const data = await crypto.subtle.decrypt({ name: "AES-GCM", iv: all.slice(0, 12) }, await aesKey(keyText), all.slice(12));
    return new TextDecoder().decode(data);
}
