const readBase64 = file => new Promise(resolve => {
    const reader = new FileReader();
    reader.onload = () => resolve(reader.result.substring(reader.result.indexOf(',') + 1));
    reader.readAsDataURL(file);
});

export function initFileUpload(element, dotNet, fileTypes) {
    if (!element) return;
    element.fileTypes = fileTypes;
    element.addEventListener('files-uploaded', async event => {
        const files = await Promise.all([...event.detail].map(async file =>
            ({ name: file.name, type: file.type, size: file.size, content: await readBase64(file) })));
        await dotNet.invokeMethodAsync('OnFileUploaded', files);
    });
}

export function updateFileTypes(element, fileTypes) {
    if (element) element.fileTypes = fileTypes;
}
