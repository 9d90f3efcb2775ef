// JS module behind Helpers/JalrevioJs.cs (imported as ./js/jalrevio.js).

// Lets the browser download through a plain link; the url already carries the download ticket.
export function triggerFileDownload(fileName, url) {
    const anchor = document.createElement('a');
    anchor.href = url;
    anchor.download = fileName ?? '';
    document.body.appendChild(anchor);
    anchor.click();
    anchor.remove();
}

// Saves bytes (base64) that the client already holds, e.g. an Excel export.
export function saveAsFile(fileName, bytesBase64) {
    const link = document.createElement('a');
    link.download = fileName;
    link.href = 'data:application/octet-stream;base64,' + bytesBase64;
    document.body.appendChild(link);
    link.click();
    link.remove();
}

export function scrollToAccordionItem(index) {
    const items = document.querySelectorAll('.rz-accordion-header');
    items[index]?.scrollIntoView({ behavior: 'smooth', block: 'start' });
}

export function scrollToNamedItem(name) {
    document.getElementsByName(name)[0]?.scrollIntoView({ behavior: 'smooth', block: 'start' });
}

export async function setSourceFromStream(elementId, streamRef, contentType) {
    const buffer = await streamRef.arrayBuffer();
    const url = URL.createObjectURL(new Blob([buffer], { type: contentType }));
    const element = document.getElementById(elementId);
    element.onload = () => URL.revokeObjectURL(url);
    element.src = url;
}
